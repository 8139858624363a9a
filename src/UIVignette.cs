/*
 * Pulses a vignette shader's _Power back and forth within a range chosen by index from
 * pingPongPowerValues: x is the minimum, y the maximum, and z the seconds per unit of power.
 * EnableVignette selects an entry and starts from its minimum. DisableVignette hides the object
 * and stops updates by setting the index to -1.
 */
using UnityEngine;

public class UIVignette : MonoBehaviour
{
	#region MyRegion

	private Material vignetteMaterial;
	private float vignettePower = 0;
	private float signValue;

	public Vector3[] pingPongPowerValues;
	[HideInInspector] public int currentArrIdx;

	#endregion

	#region Func

	private void Start()
	{
		var img = gameObject.GetComponent<UnityEngine.UI.Image>();
		vignetteMaterial = img.material;
		signValue = 1f;

		for(int i=0;i<pingPongPowerValues.Length;i++)
		{
			pingPongPowerValues[i].x = Mathf.Max(pingPongPowerValues[i].x, 0);
			pingPongPowerValues[i].y = Mathf.Min(pingPongPowerValues[i].y, 6f);
		}
	}


	private void Update()
	{
		if (currentArrIdx < 0)
			return;
		if (vignetteMaterial == null)
			return;

		// Unscaled time keeps the pulse moving while Time.timeScale is 0. Example: x 1, y 3, z 2
		// gives 0.5 per second, so one sweep takes 4 seconds.
		vignettePower += signValue*(1f/pingPongPowerValues[currentArrIdx].z) * Time.unscaledDeltaTime;

		if (vignettePower > pingPongPowerValues[currentArrIdx].y)
		{
			signValue = -signValue;
			vignettePower = pingPongPowerValues[currentArrIdx].y;
		}
		else if (vignettePower < pingPongPowerValues[currentArrIdx].x)
		{
			signValue = -signValue;
			vignettePower = pingPongPowerValues[currentArrIdx].x;
		}

		vignetteMaterial.SetFloat("_Power", vignettePower);
	}

	public void EnableVignette(int _arrIdx)
	{
		if (_arrIdx >= 0 && _arrIdx < pingPongPowerValues.Length)
		{
			gameObject.SetActive(true);
			currentArrIdx = _arrIdx;
			vignettePower = pingPongPowerValues[_arrIdx].x;

			if (vignetteMaterial == null)
			{
				var img = gameObject.GetComponent<UnityEngine.UI.Image>();
				vignetteMaterial = img.material;
			}

			vignetteMaterial.SetFloat("_Power", vignettePower);
			signValue = 1f;
		}
	}

	public void DisableVignette()
	{
		gameObject.SetActive(false);
		currentArrIdx = -1;
	}

	#endregion
	//<----- UIVignette
}
