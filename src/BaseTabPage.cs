/*
 * Base for tab pages: RefreshAll is empty until overridden, and IsShow reports activeSelf.
 */
using UnityEngine;

public class BaseTabPage : MonoBehaviour 
{
    public virtual void RefreshAll()
    {

    }

	public bool IsShow()
	{
		return gameObject.activeSelf;
	}
}
