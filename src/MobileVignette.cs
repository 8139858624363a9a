/*
 * Draws a coloured full-screen vignette whose power can pulse. EnableVignette selects one
 * pingPongPowerValues entry, and Update then bounces the power between that entry's bounds using
 * unscaled time, so the pulse keeps running when timeScale is 0. DisableVignette turns the
 * component off and stops the pulse.
 */
using UnityEngine;

public class MobileVignette : MonoBehaviour {

	private Shader shader_;
	private Material material_;
	
	//변경해주는 타이밍은 일정에 맞추어 일정 프레임동안 시간값으로 변경
	public Vector3[]	pingPongPowerValues;	//Vector의 x:0의 최소값(가볍게 fade out)->6최댓값(네모)		5초대 x:0positivie
    public int			currentArrIdx;

    [RangeAttribute(0.0f, 6.0f)]
    public float vignettePower_ = 5.0f;
    public Color vignetteColor_ = Color.red;

    private float signValue;	//선형검출할때 1-1X 식으로 빼주어서 캐스팅하기때문에 얘도 float으로 해줘야지 연산해줄떄 x이상값이 나오는 버그를 잡을 수 있다.

	void Start() {
		shader_ = Shader.Find("Hidden/MobileVignette");
		if(material_ == null) {
			material_ = new Material(shader_);
		}	

		vignettePower_ = Mathf.Clamp(vignettePower_, 0f, 6f);
		signValue = 1.0f;
		// Minus one means no entry is active, so Update does nothing until EnableVignette.
		currentArrIdx = -1;

		for(int index=0;index<pingPongPowerValues.Length;index++){
			pingPongPowerValues[index].x = Mathf.Max(pingPongPowerValues[index].x,0);
			pingPongPowerValues[index].y = Mathf.Min(pingPongPowerValues[index].y,6.0f);
		}
	}


    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
		// Without the shader the image passes through unchanged.
		if (shader_ != null) {
			material_.SetFloat("_VignettePower", vignettePower_);
			material_.SetColor("_VignetteColor", vignetteColor_);
			Graphics.Blit(source, destination, material_);
		} else {
			Graphics.Blit(source, destination);
		}
    }

	void Update(){

		if(currentArrIdx < 0){
			return;
		}

		// Rate is 1/z units per second, e.g. z 0.5 moves 2 per second, so going from 1 to 5 takes
		// 2 seconds.
		vignettePower_ += (1.0f/pingPongPowerValues[currentArrIdx].z) * signValue * Time.unscaledDeltaTime;
		// An overshoot snaps to the bound it passed and reverses direction.
		if(vignettePower_ > pingPongPowerValues[currentArrIdx].y){
			signValue = -signValue;
			vignettePower_ = pingPongPowerValues[currentArrIdx].y;
		}else if(vignettePower_ < pingPongPowerValues[currentArrIdx].x){
			signValue = -signValue;
			vignettePower_ = pingPongPowerValues[currentArrIdx].x;
		}
	}

    void OnDestroy()
    {
        // DestroyImmediate is used in the editor and Destroy at runtime.
        if (Application.isEditor)
        {
            DestroyImmediate(material_);
        }
        else
        {
            Destroy(material_);
        }
    }

	public void EnableVignette(int _arrIdx){
		// Any index within the array, including 0, can be started through this method.
		if(_arrIdx >= 0 && _arrIdx < pingPongPowerValues.Length){
			enabled = true;
			currentArrIdx = _arrIdx;
			// Each start begins at the entry's minimum, rising.
			vignettePower_ = pingPongPowerValues[_arrIdx].x;
			signValue = 1.0f;
		}
	}

	public void DisableVignette(){
		enabled = false;
		currentArrIdx = -1;
	}
}
