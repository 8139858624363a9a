/*
 * Shows touch feedback on a UI layer. A trail effect follows a moving first touch, and each
 * mouse-button release plays one effect from a pool of effectCount instances at the release point.
 * Start creates the pool and the trail under this object's parent on this object's layer. It also
 * stops the trail's particles until a move begins.
 */
using UnityEngine;

public class TapEffect : MonoBehaviour
{
	const int		effectCount = 10;

	public GameObject effect;
	public GameObject moving_effect;

	GameObject[] instances	= new GameObject[effectCount];
	GameObject moving_Effects;
	ParticleSystem[] _effectParticle;

	bool isPCDown;

	private void Start()
	{
		// The pool is fixed at effectCount, so a release while every instance is active plays
		// nothing.
		for (int i = 0; i < effectCount; i++)
		{
			instances[i]	= Instantiate(effect) as GameObject;
			instances[i].SetActive(false);
			ClientGameDefine.Setlayer(instances[i], gameObject.layer) ;

			instances[i].transform.parent		= transform.parent;
			instances[i].transform.localScale	= Vector3.one;
		}

		moving_Effects						= Instantiate(moving_effect) as GameObject;
		moving_Effects.transform.parent		= transform.parent;
		moving_Effects.transform.localPosition	= Vector3.zero;
		moving_Effects.transform.localScale	= Vector3.one;
		ClientGameDefine.Setlayer(moving_Effects, gameObject.layer);

		_effectParticle = moving_Effects.GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < _effectParticle.Length; i++)
		{
			_effectParticle[i].Stop();
		}
	}

	void Update ()
	{
		if (Input.touchCount != 0)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved)
			{
				// Screen pixels are shifted to a centre origin and scaled to a 1280-wide UI, or
				// 720-high when wider than 16:9. At 2560x1440 the ratio is exactly 16:9, so
				// (2560,1440) becomes (1280,720) times 0.5, which is (640,360).
				Vector3 touchPos = Input.mousePosition;
				touchPos.x -= Screen.width * 0.5f;
				touchPos.y -= Screen.height * 0.5f;
				
				float cameraRatio = (float)Screen.width / (float)Screen.height;
				float pixelSize = 1280.0f / Screen.width;
				
				if (cameraRatio > (16.0f / 9.0f))
				{
					pixelSize = 720.0f / Screen.height;
				}
				touchPos.x *= pixelSize;
				touchPos.y *= pixelSize;

				moving_Effects.transform.localPosition = touchPos;

				for (int i = 0; i < _effectParticle.Length; i++)
				{
					if (!_effectParticle[i].isPlaying)
					{
						_effectParticle[i].Play();
					}
				}
			}
			else
			{
				{
					// Any other phase, including a finger held still, stops the trail.
					for (int i = 0; i < _effectParticle.Length; i++)
					{
						_effectParticle[i].Stop();
					}
				}
			}
		}

				if (Input.GetMouseButtonUp(0)) {
			isPCDown = false;

			for (int i = 0; i < effectCount; i++) {
				// Picks the first inactive instance and stops after placing one.
				if (!instances[i].activeSelf) {
					Vector3 pos = Input.mousePosition;
					pos.x   -= Screen.width * 0.5f;
					pos.y	-= Screen.height * 0.5f;
					
					float cameraRatio		= (float)Screen.width / (float)Screen.height;
					float pixelSize			= 1280.0f / Screen.width;
					if (cameraRatio > (16.0f / 9.0f))
					{
						// 아이폰같은 와이드 비율 모니터는 UI 고정 픽셀 지정상(Screen.height / 640)
						// 위 식으로 나온 결과가 터치 위치 문제 해결을 위해 픽셀 변환이 들어가면서 안맞음.
						// 최대 UI 픽셀이안드로이드 타블렛과동일하게 1280이므로... ㅋㅋㅋ
						pixelSize			= 720.0f / Screen.height;
					}
					pos.x		*= pixelSize;
					pos.y		*= pixelSize;
					
					instances[i].transform.localPosition = pos;

					NsEffectManager.RunReplayEffect(instances[i], false);
					break;
				}
			}
			// The trail stops on every release, whether or not a pool instance was free.
			for (int i = 0; i < _effectParticle.Length; i++)
			{
				_effectParticle[i].Stop();
			}

		}
	}
}
