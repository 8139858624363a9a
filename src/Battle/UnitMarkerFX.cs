using UnityEngine;

/// <summary>
/// The marker under the unit whose turn it is: a ring on the ground and an arrow showing where the
/// unit faces. The battle controller shows it on the acting unit at the start of a turn, snaps it
/// again after the unit moved or turned, and hides it when the turn ends.
/// </summary>
public class UnitMarkerFX : MonoBehaviour
{
	public Transform markCircle;		// ring under the unit
	public Transform markArrow;			// facing arrow, shown for the player's units only

	/// <summary>
	/// How high above the unit the ground is searched for, and how far down.
	/// </summary>
	private const float kRayHeight = 5.0f;
	private const float kRayLength = 10.0f;

	private Transform trans;
	private UnitBase markUnit;

	public void Init()
	{
		trans = transform;
		markUnit = null;
	}

	/// <summary>
	/// Puts the marker on the unit. The arrow shows only for the player's units.
	/// </summary>
	public void OnMarker(UnitBase _unit)
	{
		markUnit = _unit;
		if (markUnit == null)
		{
			DisableMarker();
			return;
		}

		gameObject.SetActive(true);
		if (markCircle)
		{
			markCircle.gameObject.SetActive(true);
		}
		if (markArrow)
		{
			markArrow.gameObject.SetActive(markUnit.ObjectType == ClientGameDefine.ObjectType.Player);
		}

		RaycastMarker();
	}

	/// <summary>
	/// Sets the marker on the ground under the unit and turns it the way the unit faces.
	/// </summary>
	public void RaycastMarker()
	{
		if (markUnit == null || markUnit.Trans == null)
		{
			return;
		}

		Vector3 pos = markUnit.Trans.position;
		RaycastHit hit;
		if (Physics.Raycast(pos + Vector3.up * kRayHeight, Vector3.down, out hit, kRayLength))
		{
			pos = hit.point;
		}

		trans.position = pos;
		trans.rotation = Quaternion.Euler(0f, markUnit.Trans.eulerAngles.y, 0f);
	}

	public void DisableMarker()
	{
		markUnit = null;
		if (markArrow)
		{
			markArrow.gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Keeps the ring under a unit that walks; the height and facing wait for the next
	/// RaycastMarker.
	/// </summary>
	void LateUpdate()
	{
		if (markUnit == null || markUnit.Trans == null)
		{
			return;
		}

		Vector3 pos = markUnit.Trans.position;
		pos.y = trans.position.y;
		trans.position = pos;
	}
}
