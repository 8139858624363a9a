/*
 * Builds a menu tree in which each MenuButton knows its parent_ and the subMenuObject_ groups
 * below it. Start hooks every child UIButton's click to OnClick and gathers the MenuButtons under
 * those groups into subMenus_. A click on a button with no sub menus hides its parent's groups.
 * Every click then hides sibling menus' groups, swaps closed_ visuals for opened_ ones and shows
 * its own groups.
 */
using UnityEngine;
using System.Collections.Generic;


public class MenuButton : MonoBehaviour
{

	public GameObject[] closed_;
	public GameObject[] opened_;
	public GameObject newMark_;

	public bool AutoClickOnDisable_ = false;

	public GameObject[] subMenuObject_;
	List<MenuButton> subMenus_;

	public MenuButton parent_;

	void Start()
	{
		int i = 0;

		UIButton[]	uibuttons = GetComponentsInChildren<UIButton>();
		for(i = 0; i < uibuttons.Length; i++)
		{
			EventDelegate del = new EventDelegate(gameObject.GetComponent<MenuButton>(), "OnClick");
			uibuttons[i].onClick.Add(del);
		}

		// subMenus_ only exists after Start, so OnClick depends on Start having run.
		if(subMenus_ == null)
			subMenus_ = new List<MenuButton>();
		else
			subMenus_.Clear();

		for(i = 0; i < subMenuObject_.Length; i++)
		{
			if(subMenuObject_[i] == null)
				continue;

			MenuButton[] buttons = subMenuObject_[i].GetComponentsInChildren<MenuButton>();
			for(int j = 0; j < buttons.Length; j++)
			{
				subMenus_.Add(buttons[j]);
			}
		}
	}

	void OnDisable()
	{
		// activeSelf stays true when the disable comes from a parent or from disabling this
		// component, and only then does the auto click fire.
		if (AutoClickOnDisable_ && gameObject.activeSelf)
		{
			OnClick();
		}
	}

	public void OnClick()
	{
		int i = 0;
		if (subMenus_.Count == 0)
		{
			ClickLeafMenu();
		}

		CloseOtherMenu();

		if(closed_ != null)
		{
			for(i = 0; i < closed_.Length; i++)
			{
				closed_[i].SetActive(false);
			}
		}

		if(opened_ != null)
		{
			for(i = 0; i < opened_.Length; i++)
			{
				opened_[i].SetActive(true);
			}
		}

		if(subMenuObject_ != null)
		{
			for(i = 0; i < subMenuObject_.Length; i++)
			{
				subMenuObject_[i].SetActive(true);
			}
		}
	}

	public void CloseOtherMenu()
	{
		int i = 0;

		if(parent_ == null)
			return;

		if(parent_.subMenuObject_ == null)
			return;

		for(i = 0; i < parent_.subMenuObject_.Length; i++)
		{
			if(parent_.subMenuObject_[i] == this)
				continue;

			// Siblings are found as MenuButton components directly on the parent's group objects;
			// groups without one are skipped.
			MenuButton otherMenu = parent_.subMenuObject_[i].GetComponent<MenuButton>();
			if(otherMenu == null)
				continue;

			for(int j = 0; j < otherMenu.subMenuObject_.Length; j++)
			{
				otherMenu.subMenuObject_[j].SetActive(false);
			}
		}
	}

	void ClickLeafMenu()
	{
        int i = 0;
        if (parent_ == null)
            return;

        if (parent_.subMenus_ == null)
            return;

        for (i = 0; i < parent_.subMenuObject_.Length; ++i)
        {
            parent_.subMenuObject_[i].SetActive(false);
        }
    }

	public void ShowNewmark(bool enable)
	{
		if(newMark_)
		{
			newMark_.SetActive(enable);
		}
	}

}
