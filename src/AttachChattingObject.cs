/*
 * Each frame until it succeeds, hands this object and its label to the global chat manager, then
 * removes itself and the camera object.
 */
using UnityEngine;

public class AttachChattingObject : MonoBehaviour
{
	public UILabel mlgl;
	public GameObject CameraO;

	private AttachChattingObject _this;
	
	void Awake()
	{
		_this = GetComponent<AttachChattingObject>();
	}

	// Update is called once per frame
	void Update ()
	{
		if(ISingletonDontDestroy<GlobalChattingManager>.Instance != null)
		{
			if(ISingletonDontDestroy<GlobalChattingManager>.Instance.AttachLabel(this.gameObject, mlgl) == true)
			{

				// Once attached, removing this component stops further polling.
				Destroy(_this);

				Destroy(CameraO.GetComponent<UICamera>());
				Destroy(CameraO);

			}else
				return;
		}

	}
}
