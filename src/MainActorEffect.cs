using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainActorEffect : MonoBehaviour
{
	public enum MainActorEffectType
	{
		GRAYSCALE = 0,
		INVERSE = 1,
	}
	
	private enum FadeState
	{
		None,
		FadeIn,
		FadeOut,
	}
	
	private GameObject child;
	private Camera thisCamera;
	private Camera childCamera;
	
	/// 아래는 확장카메라 만드는 부분(클론)
	private CameraPerspectiveEditor cpeParent = null;
	private CameraPerspectiveEditor cpe = null;
	
	//레이어 제어
	private int cullMask;
	private float depth;
	
	//Grayscale 효과
	private Grayscale grayScale;
	
	private Grayscale grayScaleSubCam;
	private Grayscale grayScaleSelfCam;
	
	private float currTime;		//0.0333 = 1frame
	
	private MainActorEffectInfo maei;
	private float updateTime;
	
	private int mainActorLayer;
	private int defaultLayer;
	
	private GameObject mainActorEffectPlane;		//스크린샷은 shot이벤트 끝나자마자 날리는게 좋겠다(이미지 섞이는 순간 shot이벤트 폐기 처리)
	private MainActorEffectSubCamera subCamera;		//이미지 합치기
	
	//Fade
	private FadeState fadeState;
	private Material material;
	private MeshRenderer mr;
	
	private struct MainActor
	{
		public GameObject actor;
		public int layer;
	}
	
	private Dictionary<int, MainActor> lstMainActor = new Dictionary<int, MainActor>();

	
	void Awake()
	{
		CreateMainActorEffectPlane();
	}
	
	void Start()
	{
		//레이어 초기화
		mainActorLayer = LayerMask.NameToLayer("Water");
		defaultLayer = LayerMask.NameToLayer("Default");
		
		cullMask = 1<<mainActorLayer;
		cullMask |= 1<<defaultLayer;
		cullMask |= 1<<LayerMask.NameToLayer("UI_Battle");				//UIEffect처리해준다[LayerMask가 필요하지 않지만 적용시켜야함으로 추가]
		
		CreateSubCamera();
		
       material = new Material(Shader.Find("Hidden/ClearTexture"));
       material.hideFlags = HideFlags.HideAndDontSave;
       mr = mainActorEffectPlane.GetComponent<MeshRenderer>();
	   if(mr != null)
	   {
	       mr.material = material;
   	   }
	}
	
	//현재위치가 카메라 위치보다 위외좌우에 있을경우 UV가 밀렷뎃 정상처리가 안된 상황이다. 이 상황은 MainActor와 Effect를 다발로 작성할 경우 발생한다.
	void CreateMainActorEffectPlane()
	{
		GameObject go = (GameObject)Resources.Load("Materials/MainActorEffectPlane");
		mainActorEffectPlane = (GameObject)Instantiate(go);
		mainActorEffectPlane.transform.parent = transform;
		mainActorEffectPlane.transform.localPosition = new Vector3(0.0f, -2.3f, 5.0f);
		mainActorEffectPlane.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		mainActorEffectPlane.transform.localScale = new Vector3(-1.6f, 1.0f, 0.9f);
	}
	
	void Update()
	{
		if(fadeState == FadeState.FadeIn)
		{
			float t = 0.0f;
			
			// Once the fade-in finishes, GRAYSCALE holds at full strength, while INVERSE goes
			// straight on to a fade-out.
			if(currTime > updateTime)
			{
				t = 1.0f;
				fadeState = FadeState.None;
				if(maei.mainActorEffectType == MainActorEffectType.INVERSE){
					fadeState = FadeState.FadeOut;
				}
			}
			else if(updateTime <= 0.0f)
			{
				t = 1.0f;
			}
			else
			{
				t = currTime / updateTime;
			}

			if(maei.mainActorEffectType == MainActorEffectType.INVERSE)
			{
				// INVERSE has no ramp; it stays at maxStrength for the whole fade.
				grayScale.strength = maei.maxStrength;
			}else{
				grayScale.strength = Mathf.SmoothStep(0.0f, maei.maxStrength, t);
			}
	
			currTime += Time.deltaTime;
		}
		else if(fadeState == FadeState.FadeOut)
		{
			float t = 0.0f;
			
			if(currTime > updateTime)
			{
				t = 1.0f;
				fadeState = FadeState.None;
				
				grayScaleSelfCam.enabled = false;
				grayScaleSubCam.enabled = false;
				
				// When the split was used, the camera setup is undone: Default goes back to the
				// sub camera, the main camera takes back its settings, and actors return to their
				// first layers.
				if(!maei.allLayer)
				{
					childCamera.cullingMask |= (1<<defaultLayer);
					thisCamera.depth = childCamera.depth;
					thisCamera.cullingMask = childCamera.cullingMask;
					thisCamera.clearFlags = childCamera.clearFlags;
					child.SetActive(false);
					PopMainActors();
				}
			}
			else
			{
				if(updateTime <= 0.0f)
				{
					t = 1.0f;
				}
				else
				{
					t = currTime / updateTime;
				}
				
				if(maei.mainActorEffectType == MainActorEffectType.INVERSE)
				{
					grayScale.strength = maei.maxStrength;
				}else{
					grayScale.strength = Mathf.SmoothStep(0.0f, maei.maxStrength, 1.0f - t);
				}
			}
		
			currTime += Time.deltaTime;
		}
	}
	
	void LateUpdate()//<-자식카메라 삭제하는 순간 만들어놓은 기존 카메라에 피드백이 누적되는 오류 방지
	{
		if(childCamera.gameObject.activeSelf){//<-여긴 위에서 체크함 이유는.
			UpdateCameraInfo();
		}
	}
	
	//카메라의 정보 갱신
	//카메라의 정보를 카메라가 활성화 됬을 경우에만 복사하게 되면 카메라 설정 갱신이 될때
	//지연이 발생하는데, 그 부분 때문에  그림자가 표시되는 부분이 있다.
	//그래서 무조건 복사하는 것으로 수정함. 렌더 타이밍상, 일이 늦지도 않다.
	//그리고 Active 체크가 없기 떄문에 다른 함수에서 여러번 체크할 필요도 없고, 체크에 대한 지연도 없기 때문에
	//언제 해도 상관없다.
	//물론 카메라 보정 스크립트에는 깔끔한 처리를 위해 각 함수 내에 Active 체크가 추가됨.
	void UpdateCameraInfo()
	{
		childCamera.rect = thisCamera.rect;
		childCamera.orthographicSize = thisCamera.orthographicSize;
		childCamera.orthographic = thisCamera.orthographic;
		childCamera.nearClipPlane = thisCamera.nearClipPlane;
		childCamera.farClipPlane = thisCamera.farClipPlane;
		childCamera.fieldOfView = thisCamera.fieldOfView;

		if(mr == null){
			mr = mainActorEffectPlane.GetComponent<MeshRenderer>();
		}
		
		if(mr != null && subCamera != null)
		{
			if(subCamera.gameObject.activeSelf)
            {
				// The plane scales with the orthographic size against a base of 4.5; for example,
				// size 9 doubles the base scale of (-1.6, 1, 0.9).
				float mainActorEffectRateSize = thisCamera.orthographicSize/4.5f;
				mr.transform.localScale = new Vector3(-1.6f*mainActorEffectRateSize,1.0f,0.9f*mainActorEffectRateSize);
			}
			else
            {
				mr.transform.localScale = new Vector3(-1.6f,1.0f,0.9f);
			}
		}
	}
	
	void CreateSubCamera()
	{
		//부모 카메라 찾기(컴포넌트로 붙어있으니)
		thisCamera = GetComponent<Camera>();
		
		//자식 카메라 생성
		child = new GameObject("SubCamera", new System.Type[] {typeof(Camera)});
		childCamera = child.GetComponent<Camera>();
		childCamera.CopyFrom(thisCamera);
		childCamera.hdr = false;
		
		// Sits 0.2 above the original depth; StartEffect lifts the main camera to this value so it
		// renders after the sub camera.
		depth = thisCamera.depth + 0.2f;
		
		//부모카메라 자식으로 설정후 초기화
		child.transform.parent = transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		

		///자식을 이미지 편집해주는 스크립트도 한층 더 복사해둔다.
		//카메라 처리(부모 카메라 에디터 컴포넌트가 있다면)
		cpeParent = thisCamera.GetComponent<CameraPerspectiveEditor>();
		if(cpeParent != null)
		{
			cpe = child.AddComponent<CameraPerspectiveEditor>();
			cpe.enabled = cpeParent.enabled;
			if(cpe.enabled)
			{
				ClientUtilityDefine.CopyComponent<CameraPerspectiveEditor>(cpeParent, cpe);
			}
		}
		
		//왜곡 카메라 스크립트
		subCamera = child.AddComponent<MainActorEffectSubCamera>();
		subCamera.parentCamera = thisCamera;
		
		grayScale = grayScaleSubCam = child.AddComponent<Grayscale>();
		grayScaleSelfCam = gameObject.AddComponent<Grayscale>();
		grayScaleSelfCam.enabled = false;
		
		child.SetActive(false);
	}
	
	public void PushMainActor(GameObject actor)
	{
		StartCoroutine(PushMainActor2(actor));
	}
	
	private void PopMainActors()
	{
		if(!maei.allLayer)
		{
			foreach(MainActor ma in lstMainActor.Values)
			{
				if(ma.actor != null)
				{
					ClientUtilityDefine.SetLayerRecursive(ma.actor.transform, ma.layer);
				}
			}
		}
		
		lstMainActor.Clear();
	}
	
	public void StartEffect(MainActorEffectInfo _maei)
	{
		if(!_maei.allLayer)
		{
			thisCamera.depth = depth;//<-이 문제가 되는 순간은 상당히 특수한 상황이 일치해야할 거다. 머로 봐도 큰 문제는 없다.
			child.SetActive(true);
		}
		grayScale = _maei.allLayer ? grayScaleSelfCam : grayScaleSubCam;
		grayScaleSelfCam.enabled = _maei.allLayer;
		grayScaleSubCam.enabled = !_maei.allLayer;
		
		//잔상, FadeIn/Out
		maei = _maei;
		
		// Frames are turned into seconds at 30 fps: 15 frames gives about 0.5 s.
		updateTime = (maei.fadeFrame) * 0.0333f;
		currTime = 0.0f;
		
		//초기화
		grayScale.strength = 0.0f;
		grayScale.brightness = maei.brightness;
		
		fadeState = FadeState.FadeIn;
		
		//타입
		switch(maei.mainActorEffectType)
		{
		case MainActorEffectType.GRAYSCALE:
			grayScale.screenType = Grayscale.ScreenType.Grayscale;
			break;
			
		case MainActorEffectType.INVERSE:
			grayScale.screenType = Grayscale.ScreenType.Inverse;
			break;
		}
		
		UpdateCameraInfo();
		
		if(!_maei.allLayer){
			StartCoroutine(UpdateCullMask());
		}
	}
	
	IEnumerator UpdateCullMask()
	{
		// Waits one frame so the sub camera is active before the layers are split between the
		// cameras.
		yield return null;
		
		thisCamera.cullingMask = cullMask;
		// The sub camera loses Default and the main-actor layer, while the main camera draws only
		// those plus UI_Battle.
		childCamera.cullingMask &= ~(1<<defaultLayer);
		childCamera.cullingMask &= ~(1<<mainActorLayer);
	}
	
	public void UpateOrthographicSize(float size){//<-MainActorEffectManager에서 호출
		if(childCamera != null){
			childCamera.orthographicSize = thisCamera.orthographicSize;
		}
	}
	
	IEnumerator PushMainActor2(GameObject actor)
	{
		yield return null;
		//특히 이펙트가 보이지 않는다는 말 그대로의 문제가발생함. 이펙트는 레이어 변경이 필요없다.
		if(actor != null && !maei.allLayer){
			//maei.allLayer : 무조건 투로 한다.
			int key = actor.GetInstanceID();
			// Each actor's first layer is stored only once, keyed by instance ID, so pushing it
			// twice does not overwrite the saved layer.
			if(!lstMainActor.ContainsKey(key)){
				MainActor ma;
				ma.actor = actor;
				ma.layer = actor.layer;
				ClientUtilityDefine.SetLayerRecursive(actor.transform, mainActorLayer);
				lstMainActor.Add(key, ma);
			}
		}
	}
	
	public void StopEffect(MainActorEffectInfo _maei)
	{
		// INVERSE ends by itself after its fade-in, in Update.
		if(_maei.mainActorEffectType == MainActorEffectType.INVERSE){//리버스 타입일경우 인버스 종료를 Stop에서 실행시키지 않고 AffectUpdate에서 실행시킨다.
			return;
		}
		
		//잔상, FadeIn/Out
		maei = _maei;
		
		updateTime = (maei.fadeFrame) * 0.0333f;
		currTime = 0.0f;
		
		//초기화
		grayScale.strength = maei.maxStrength;
		grayScale.brightness = maei.brightness;
		
		fadeState = FadeState.FadeOut;
		
		//타입
		switch(maei.mainActorEffectType)
		{
		case MainActorEffectType.GRAYSCALE:
			grayScale.screenType = Grayscale.ScreenType.Grayscale;
			break;
			
		case MainActorEffectType.INVERSE:
			grayScale.screenType = Grayscale.ScreenType.Inverse;
			break;
		}
	}
	
	void OnPreCull() 
	{
		if(mr != null && subCamera != null)
		{
			//서브 카메라가 켜진 상태에 versus카메라에 피드백 문제의 근본적 해결
			//(NotificationUpdateScreenShot에 적었던 로직대로 피드백을 해결)
			if(subCamera.gameObject.activeSelf)
            {
				// The sub camera's render texture is shown on the plane in front of the main
				// camera, which puts the effect layer behind the actors.
				material.SetTexture("_MainTex", subCamera.rt);
				mr.material = material;
				mr.gameObject.SetActive(true);
			}
			else
            {
				mr.gameObject.SetActive(false);
			}
		}
	}
}
