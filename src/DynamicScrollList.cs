/*
 * Builds and keeps a pool of item objects cloned from itemTemplate under this transform, each tied
 * to one shared UIDraggableCamera. CreateItem fills an empty pool a single time with itemCount
 * active items named item0, item1 and so on. InitScrollList grows the pool to at least the
 * requested size with inactive items named by index, or deactivates them all when the pool is
 * already large enough, leaving callers to turn on what they use. Both record the camera's first
 * scale and position, put the position back, and set the drag scale to zero when the count is
 * within limitScrollCount.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class DynamicScrollList : MonoBehaviour
{
    public GameObject itemTemplate;
    public UIDraggableCamera viewCamera;
    public int itemCount;
    public bool autoGenerate;

    /// <summary>
    /// Guards the one-time capture of the camera's original scale and position, so later calls
    /// restore the first values and not ones changed in between.
    /// </summary>
    private bool firstInit;
    public List<GameObject> items = new List<GameObject>();
	public int limitScrollCount = 100;

    Vector3 originViewCamPos;
    Vector2 originScale;

    StringBuilder sb = new StringBuilder();

    private void OnEnable()
    {
        if (autoGenerate == true)
            CreateItem();
    }

    private void OnClear()
    {
        // Only empties the list; the cloned objects stay as children of this transform.
        items.Clear();
    }

    private void Update()
    {

    }

    public void CreateItem()
    {
        if (!firstInit)
        {
            firstInit = true;
            originScale = viewCamera.scale;
            originViewCamPos = viewCamera.transform.localPosition;
        }

        const string item = "item";

        // A filled pool makes this a no-op, and the camera position and scale are then left as
        // they are.
        if (items.Count != 0)
            return;

        for (int i = 0; i < itemCount; ++i)
        {
            // The shared builder is emptied before each name, since AppendFormat adds to what is
            // already there.
            sb.Remove(0, sb.Length);
            GameObject template = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemTemplate, SafeInstantiater.InstantiateType.UI) as GameObject;
            template.transform.parent = transform;
            template.transform.localPosition = Vector3.zero;
            template.transform.localScale = Vector3.one;
            template.gameObject.name = sb.AppendFormat("{0}{1}", item, i).ToString(); ;
            // Every item must have a UIDragCamera in its children, or this line throws.
            template.GetComponentInChildren<UIDragCamera>().draggableCamera = viewCamera;

            items.Add(template);
        }

        viewCamera.transform.localPosition = originViewCamPos;


		// Uses >= here but > in InitScrollList: with limit 100 and 100 items, CreateItem zeroes
		// the scale while InitScrollList keeps the original.
		if (limitScrollCount >= itemCount)
			viewCamera.scale = Vector2.zero;
		else
        	viewCamera.scale = originScale;
    }

    public void InitScrollList(int item_count, int createElemCount = 100)
    {
        if (!firstInit)
        {   
            firstInit = true;
            originScale = viewCamera.scale;
            originViewCamPos = viewCamera.transform.localPosition;
        }

        itemCount = item_count;
        // The pool is never smaller than createElemCount: 150 items with the default 100 builds
        // 150, while 20 items still ensures 100.
        if (item_count > createElemCount)
            createElemCount = item_count;

        if (items.Count == 0)
        {
            for (int i = 0; i < createElemCount; ++i)
            {
                sb.Remove(0, sb.Length);
                GameObject template = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemTemplate, SafeInstantiater.InstantiateType.UI) as GameObject;
                template.transform.parent = transform;
                template.transform.localPosition = Vector3.zero;
                template.transform.localScale = Vector3.one;
                template.gameObject.name = sb.AppendFormat("{0}", i).ToString();
                template.GetComponentInChildren<UIDragCamera>().draggableCamera = viewCamera;
                template.SetActive(false);

                items.Add(template);
            }
        }
        else if (items.Count < createElemCount)
        {
            for (int i = items.Count; i < createElemCount; ++i)
            {
                sb.Remove(0, sb.Length);
                GameObject template = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemTemplate, SafeInstantiater.InstantiateType.UI) as GameObject;
                template.transform.parent = transform;
                template.transform.localPosition = Vector3.zero;
                template.transform.localScale = Vector3.one;
                template.gameObject.name = sb.AppendFormat("{0}", i).ToString();
                template.GetComponentInChildren<UIDragCamera>().draggableCamera = viewCamera;
                template.SetActive(false);

                items.Add(template);
            }
        }
        else
        {
            // When the pool is already big enough, every item is deactivated; nothing is
            // destroyed, so the pool never shrinks.
            for (int i = 0; i < items.Count; ++i)
                items[i].SetActive(false);
        }

        viewCamera.transform.localPosition = originViewCamPos;

		if (limitScrollCount > itemCount)
			viewCamera.scale = Vector2.zero;
		else
        	viewCamera.scale = originScale;
    }
}
