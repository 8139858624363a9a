/*
 * Root of the scroll lists. It holds the InfiniteListPopulator, the sort direction and the click
 * and enable callbacks. Subclasses override PopulateListItemWithIndex, OnClickItem and Refresh,
 * which do nothing here.
 */
using UnityEngine;

public abstract class BaseScroll : MonoBehaviour
{
    public InfiniteListPopulator infiniteList_;

    public delegate void CallBackFunc(GameObject obj, bool register);
    protected CallBackFunc callFunc_ = null;

    public delegate void CallBackWithSelfFunc(GameObject clickedObj, GameObject handlerObj, bool register);
    protected CallBackWithSelfFunc callWithSelfFunc_ = null;
    public delegate void EnableCallback();
    protected EnableCallback _enableCallback = null;

    /// <summary>
    /// Read by BaseSortScroll's comparers to flip their result. True keeps their base order.
    /// </summary>
    protected bool ascending_ = true;

    public virtual void PopulateListItemWithIndex(Transform item, int index)
    {

    }

    protected virtual void OnClickItem(GameObject obj)
    {

    }

    protected virtual void Refresh(bool bRepositionList = true)
    {

    }

    /// <summary>
    /// The two SetCallFunc overloads fill separate fields. Setting one leaves the other as it was,
    /// so both can be set together.
    /// </summary>
    public virtual void SetCallFunc(CallBackFunc func)
    {
        callFunc_ = func;
    }

    public virtual void SetCallFunc(CallBackWithSelfFunc func)
    {
        callWithSelfFunc_ = func;
    }

    public virtual void SetEnableCallback(EnableCallback cb)
    {
        _enableCallback = cb;
    }
}
