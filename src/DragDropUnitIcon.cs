using UnityEngine;

/// <summary>
/// UITable Dynamical Bind Unit
/// 
/// by NGUI no one could access reference area. 
/// so i made that
/// </summary>
public class DragDropUnitIcon : UIDragDropItem
{
	public GameObject prefab;

	private int iconDepth = 0;

	/// <summary>
	/// Records the sprite's original depth once so it can be restored after a drag.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		UISprite sprite = gameObject.GetComponent<UISprite>();

		if (sprite != null && iconDepth == 0 )
		{
			iconDepth = sprite.depth;
		}
	}

	/// <summary>
	/// 在整个拖动过程开始时被绑定调用一次.
	/// </summary>
	protected override void StartDragging()
	{
		base.StartDragging();
	}

	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();

		SetIconDragState(true);
	}

	/// <summary>
	/// lovel 영역 을 표시할 것 인지를 보인다
	/// </summary>
	private void SetIconDragState(bool _drag)
	{
		UnitSlot slot = gameObject.GetComponent<UnitSlot>();

		if (slot != null)
		{
			// Hides the level label while dragging; a UnitSlot with no unitLevel throws here.
			slot.unitLevel.gameObject.SetActive(!_drag);
		}

		UISprite sprite = gameObject.GetComponent<UISprite>();


		if (sprite != null)
		{
			if (_drag)
			{
				// Depth 1000 draws the dragged icon above the other widgets.
				sprite.depth = 1000;
			}
			else
			{
				sprite.depth = iconDepth;
			}
		}
	}

	bool IsSlotIcon(GameObject _gameObject)
	{
		if ( _gameObject == null || _gameObject.GetComponent<UnitSlot>() == null)
			return false;

		return true;
	}
	/// <summary>
	/// 상단 아이템이 다른 영영에 놓일시 불림
	/// </summary>
	protected override void OnDragDropRelease(GameObject surface)
	{
		// Restores the depth and the level label before deciding where the drop lands.
		SetIconDragState(false);
		if (surface != null)
		{
			ExampleDragDropSurface dds = surface.GetComponent<ExampleDragDropSurface>();

			if (dds != null)
			{
				// Instantiate a copy of the prefab
				GameObject go = NGUITools.AddChild(dds.gameObject, prefab);
				// The copy takes the surface's scale and is placed at the last UI hit point.
				go.transform.localScale = dds.transform.localScale;
		
				Transform t = go.transform;
				t.position = UICamera.lastWorldPosition;

				if (dds.rotatePlacedObject)
				{
					t.rotation = Quaternion.LookRotation(UICamera.lastHit.normal) * Quaternion.Euler(90f, 0f, 0f);
				}
				// Destroy this icon as it's no longer needed
				NGUITools.Destroy(gameObject);
			
				// Returns early so the base release does not act on the destroyed icon.
				return;
			}
		}

		base.OnDragDropRelease(surface);
	}
}
