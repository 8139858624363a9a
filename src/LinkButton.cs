/*
 * Holds inspector references for a link button (label, arrow icons, button, cell size, menu root,
 * sprites) and defines no methods.
 */
using UnityEngine;

public class LinkButton : MonoBehaviour {

	public UILabel					label_;
	public GameObject				rightIcon_;		//right arrow
	public GameObject				leftIcon_;		//left arrow

	public UIButton					eventButton_;

	public int						cellWidth_;
	public int						cellHeight_;

	public Transform				menus_;
	LinkButton[]					menuList_;

	public UISprite					frameSprite_;
	public UISprite					separationSprite_;

	bool							needUpdate;

}
