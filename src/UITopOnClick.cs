/*
 * Scrolls the enclosing clipped NGUI panel on click so this child moves toward its centre.
 * OnEnable records the panel's starting clip offset, and DoArrange subtracts it on the axis that
 * scrolls.
 */
using UnityEngine;

[AddComponentMenu("人物编辑/UITopOnClick")]
/// <summary>
/// Attaching this script to a panel's child will set the panel's center to it whenever it's clicked.
/// </summary>

public class UITopOnClick : MonoBehaviour
{
	public float strength = 12f;

	private float origOffsetX = 0;
	private float origOffsetY = 0;

	void OnEnable()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(this.gameObject);

		if (panel == null)
			return;


		// A zero offset counts as not yet recorded, so it is read again on each enable.
		if (origOffsetX == 0f)
			origOffsetX = panel.clipOffset.x;

		if (origOffsetY == 0f)
			origOffsetY = panel.clipOffset.y;
	}

	public void DoArrange()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(this.gameObject);

		if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
		{
			UIScrollView scrollView = panel.GetComponent<UIScrollView>();

			// Negating the child's panel-local position gives the panel position that brings the
			// child to the panel origin.
			var center = -panel.cachedTransform.InverseTransformPoint(transform.position);
              	
			// The locked axis keeps the panel's current position.
			if(!scrollView.canMoveHorizontally)
			{
				center.x = panel.cachedTransform.localPosition.x;
                center.y -= origOffsetY;
			}
                
			if(!scrollView.canMoveVertically)
			{
				center.x -= origOffsetX;
				center.y = panel.cachedTransform.localPosition.y;
			}

			// Animates the panel to the computed position, with strength setting the spring speed.
			SpringPanel.Begin(panel.cachedGameObject, center, strength);
		}
	}

	void OnClick() { DoArrange(); }
}
