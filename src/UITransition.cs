/*
 * Drives a per-image transition shader from the entries held by a TransitionEffect component on
 * the main camera. StartEffect enables one entry or a run of entries. Each LateUpdate, UpdateCheck
 * advances only the first enabled entry: it picks a directional material, evaluates that entry's
 * curve into its shaderParam and pushes the values to the Image's material. When an entry's
 * duration has passed it disables itself, so the next enabled entry plays on the following frame
 * and a run plays in array order. The entry list belongs to the camera's component, and this class
 * writes back into it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 이미지 트랜지션
/// </summary>
public class UITransition : MonoBehaviour
{
	private Image img_;
	private TransitionEffect tEffect_;
	private float currentTime_;
	private bool materialAni_;
	private bool keepTransition_;
	/// <summary>
	/// Written into the shader's _Inverse float. GetShaderType sets it to 0 or 1 for each
	/// direction.
	/// </summary>
	private int inverse = 0;
	private int sign = 1; // 방향 결정 방식에 따라서 알파값 세팅을 반전시킨다 (-1일 경우 반전)

	private void Awake()
	{
		// Without an Image nothing else is looked up here, so tEffect_ stays null until LateUpdate
		// or StartEffect finds it.
		img_ = gameObject.GetComponent<Image>();
		if (img_ == null)
			return;
		if (Camera.main)
		{
			tEffect_ = Camera.main.GetComponent<TransitionEffect>();
			if (tEffect_ == null)
				return;
		}
	}

	private void LateUpdate()
	{
		// The camera's TransitionEffect is looked up lazily. Even on the frame it is found, this
		// still returns, so updates begin on the next frame.
		if (tEffect_ == null)
		{
			if (Camera.main)
			{
				tEffect_ = Camera.main.GetComponent<TransitionEffect>();
				if (tEffect_ == null)
					return;
			}
			return;
		}
		// 테스트
		if (Input.GetKeyUp(KeyCode.Space))
		{
			StartEffect(0, false);
		}
		if (Input.GetKeyUp(KeyCode.Q))
		{
			StartEffect(1, false);
		}

		UpdateCheck();
	}

	/// <summary>
	/// 트랜지션 시작
	/// </summary>
	/// <param name="startIndex"> 시작 인덱스 </param>
	/// <param name="allProcess"> 시작 이후 전체 연출할지 여부 </param>
	/// <param name="keepTransition"> 이펙트 모두 출력된 후 종료되지않고 멈춰있을지 여부 </param>
	public void StartEffect(int startIndex, bool allProcess = true, bool keepTransition = false)
	{
		if (Camera.main == null)
			return;

		gameObject.SetActive(true);
		int i = 0;
		currentTime_ = 0f;
		materialAni_ = true;
		keepTransition_ = keepTransition;
		
		if (tEffect_ == null)
		{
			tEffect_ = Camera.main.GetComponent<TransitionEffect>();
			if (tEffect_ == null)
				return;
		}
		if (tEffect_.typeList_ == null)
			return;

		// Every entry is disabled first so entries left over from a previous run cannot play. An
		// out-of-range startIndex therefore leaves nothing enabled, and the transition ends on the
		// next UpdateCheck.
		for (i = 0; i < tEffect_.typeList_.Length; ++i)
			tEffect_.typeList_[i].enable = false;
		
		if (startIndex > (tEffect_.typeList_.Length - 1))
			return;

		// With allProcess false only startIndex plays. Otherwise startIndex through the last entry
		// play in array order; for example, startIndex 1 in a list of 4 enables entries 1, 2 and
		// 3.
		if (!allProcess)
			tEffect_.typeList_[startIndex].enable = true;
		else
		{
			for (i = startIndex; i < tEffect_.typeList_.Length; ++i)
				tEffect_.typeList_[i].enable = true;
		}
	}

	/// <summary>
	/// 머터리얼 타입 가져오기
	/// </summary>
	private void GetShaderType(int index)
	{
		// Horizontal directions use transitionDir[0], vertical ones [1] and the diagonal ones [2].
		// A sign of -1 makes MakeMaterialParameter mirror the curve value. A direction not listed
		// here leaves the material, inverse and sign as they were.
		switch (tEffect_.typeList_[index].repeatTex)
		{
			case TransitionEffect.RepeatTexType.LeftToRight:
                img_.material = ISingletonWithPrefab<ShaderManager>.Instance.transitionDir[0];
				inverse = 0;
				sign = 1;
				break;
			case TransitionEffect.RepeatTexType.LeftToRightInverse:
                img_.material = ISingletonWithPrefab<ShaderManager>.Instance.transitionDir[0];
				inverse = 1;
				sign = 1;
				break;
			case TransitionEffect.RepeatTexType.RightToLeft:
                img_.material = ISingletonWithPrefab<ShaderManager>.Instance.transitionDir[0];
				inverse = 1;
				sign = -1;
				break;
			case TransitionEffect.RepeatTexType.RightToLeftInverse:
                img_.material = ISingletonWithPrefab<ShaderManager>.Instance.transitionDir[0];
				inverse = 0;
				sign = -1;
				break;
			case TransitionEffect.RepeatTexType.TopToBot:
                img_.material = ISingletonWithPrefab<ShaderManager>.Instance.transitionDir[1];
				inverse = 0;
				sign = 1;
				break;
			case TransitionEffect.RepeatTexType.TopToBotInverse:
                img_.material = ISingletonWithPrefab<ShaderManager>.Instance.transitionDir[1];
				inverse = 1;
				sign = 1;
				break;
			case TransitionEffect.RepeatTexType.BotToTop:
                img_.material = ISingletonWithPrefab<ShaderManager>.Instance.transitionDir[1];
				inverse = 1;
				sign = -1;
				break;
			case TransitionEffect.RepeatTexType.BotToTopInverse:
                img_.material = ISingletonWithPrefab<ShaderManager>.Instance.transitionDir[1];
				inverse = 0;
				sign = -1;
				break;
			case TransitionEffect.RepeatTexType.LeftTopToRightBot:
                img_.material = ISingletonWithPrefab<ShaderManager>.Instance.transitionDir[2];
				inverse = 0;
				sign = 1;
				break;
			case TransitionEffect.RepeatTexType.LeftTopToRightBotInverse:
                img_.material = ISingletonWithPrefab<ShaderManager>.Instance.transitionDir[2];
				inverse = 1;
				sign = 1;
				break;
		}
	}

	/// <summary>
	/// 이펙트 업데이트
	/// </summary>
	/// <param name="index"> 셰이더 타입 </param>
	private void UpdateEffect(int index)
	{
		// Time is advanced before the curve is read, so on the last frame the normalized time can
		// pass 1. For example, duration 2 with currentTime_ 1.98 and a 0.05 step evaluates the
		// curve at 1.015.
		if (currentTime_ < (tEffect_.typeList_[index].duration))
		{
			materialAni_ = true;
			// Dividing by timeScale keeps the duration in real seconds; the effect holds while
			// timeScale is 0.
			if (Time.timeScale > 0f)
				currentTime_ += Time.deltaTime / Time.timeScale;
			// Material selection and the curve value must come first, because the SetColor and
			// SetFloat calls below read shaderParam after MakeMaterialParameter has rewritten its
			// r channel.
			GetShaderType(index);
			MakeMaterialParameter(index, img_.material);
			img_.material.SetColor("_TranstionColor", tEffect_.typeList_[index].patternColor);
			img_.material.SetColor("_TranstionParam", tEffect_.typeList_[index].shaderParam); // 디폴트값 설정. 최종세팅은 MakeMaterialParameter에서
			img_.material.SetFloat("_TransitionTime", tEffect_.typeList_[index].shaderParam.r);
			img_.material.SetFloat("_TransitionCount", tEffect_.typeList_[index].shaderParam.g);
			img_.material.SetFloat("_Inverse", inverse);
			img_.material.SetTexture("_MaskTex", tEffect_.typeList_[index].maskTexture);
		}
		else
		{
			// Resetting the clock here lets the next enabled entry start from zero when
			// UpdateCheck reaches it on the following frame.
			tEffect_.typeList_[index].enable = false;
			currentTime_ = 0f;
		}
	}

	/// <summary>
	/// 머터리얼 파라미터 있을 경우 값 변경
	/// </summary>
	/// <param name="index"> 이펙트 타입 인덱스 </param>
	/// <param name="material"> 머터리얼 </param>
	private void MakeMaterialParameter(int index, Material material)
	{
		// 방향에 따른 알파값 조절
		float val = tEffect_.typeList_[index].aniCurve.Evaluate(currentTime_ / tEffect_.typeList_[index].duration);
		// Example: a curve value of 0.3 is stored as 0.3, or as 0.7 when sign is -1, and
		// UpdateEffect then sends it as _TransitionTime.
		tEffect_.typeList_[index].shaderParam.r = val;
		if (sign == -1)
			tEffect_.typeList_[index].shaderParam.r = (val-1.0f)*-1.0f;
	}

	/// <summary>
	/// 업데이트 체크
	/// </summary>
	private void UpdateCheck()
	{
		// 이펙트가 있을 경우 업데이트
		if (tEffect_ == null)
			return;
		if (tEffect_.typeList_ == null)
			return;
		// Only the first enabled entry is updated per frame, which is what makes a multi-entry run
		// play one entry after another.
		for (int i = 0; i < tEffect_.typeList_.Length; ++i)
		{
			if (tEffect_.typeList_[i].enable)
			{
				UpdateEffect(i);
				return;
			}
		}
		// Once no entry is enabled, ClearProcess runs only if keepTransition_ was not requested,
		// and it runs again on every later frame while nothing is enabled.
		if (keepTransition_ == false)
			ClearProcess();
	}

	/// <summary>
	/// 프로세스 종료
	/// </summary>
	public void ClearProcess()
	{
		materialAni_ = false;
	}
    //<----- UITransition
}
