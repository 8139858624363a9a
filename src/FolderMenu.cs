/*
 * Holds a menu prefab, a parent transform and an array of serializable FolderMenuElement entries,
 * and calls CreateMenus from Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FolderMenuElement
{
}

public class FolderMenu : MonoBehaviour
{
    public GameObject prefab_;
    public Transform menus_;

    public FolderMenuElement[] elements_;

    List<LinkButton> menuList_;

    void Start()
    {
        CreateMenus();
    }

    void CreateMenus()
    {
    }

    void CreateSubMenu(int parentIndex, LinkButton parentMenu, List<FolderMenuElement> subMenus)
    {
    }

}
