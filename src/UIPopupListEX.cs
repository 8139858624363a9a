using UnityEngine;

// 행 하이라이트 없는 popup
[ExecuteInEditMode]
public class UIPopupListEX : UIPopupList 
{
	/// <summary>
	/// Left empty so hovering rows gives no highlight.
	/// </summary>
	protected override void OnItemHover (GameObject go, bool isOver)
	{
	}
}
