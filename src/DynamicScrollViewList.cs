/*
 * Keeps a pool of item objects cloned from itemTemplate under this transform, without any camera
 * handling. CreateItem fills an empty pool a single time with itemCount active items named item0,
 * item1 and so on. InitScrollList grows the pool to at least max(item_count, createElemCount)
 * inactive items named by index, or deactivates every item when the pool is already large enough.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class DynamicScrollViewList : MonoBehaviour
{
    public GameObject itemTemplate;
    public int itemCount;
    public bool autoGenerate;

    private bool firstInit;
    public List<GameObject> items = new List<GameObject>();
	public int limitScrollCount = 100;

    StringBuilder sb = new StringBuilder();

    private void OnEnable()
    {
        if (autoGenerate == true)
            CreateItem();


    }

    private void OnClear()
    {
        // Only empties the list; the cloned objects remain children of this transform.
        items.Clear();
    }

    public void CreateItem()
    {
        if (!firstInit)
        {
            firstInit = true;
        }

        const string item = "item";

        // Once any item exists, CreateItem adds nothing, however itemCount has changed.
        if (items.Count != 0)
            return;

        for (int i = 0; i < itemCount; ++i)
        {
            // The builder is reused, so it is emptied before each name is built.
            sb.Remove(0, sb.Length);
            GameObject template = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemTemplate, SafeInstantiater.InstantiateType.UI) as GameObject;
            template.transform.parent = transform;
            template.transform.localPosition = Vector3.zero;
            template.transform.localScale = Vector3.one;
            template.gameObject.name = sb.AppendFormat("{0}{1}", item, i).ToString(); ;

            items.Add(template);
        }
    }

    public void InitScrollList(int item_count, int createElemCount = 100)
    {
        if (!firstInit)
        {
            firstInit = true;
        }

        itemCount = item_count;
        // Example: item_count 150 with the default 100 builds 150; item_count 20 still ensures
        // 100.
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
                template.SetActive(false);

                items.Add(template);
            }
        }
        else if (items.Count < createElemCount)
        {
            // Adds only the missing indices, so new names continue from the current count and
            // existing items keep their active state.
            for (int i = items.Count; i < createElemCount; ++i)
            {
                sb.Remove(0, sb.Length);
                GameObject template = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemTemplate, SafeInstantiater.InstantiateType.UI) as GameObject;
                template.transform.parent = transform;
                template.transform.localPosition = Vector3.zero;
                template.transform.localScale = Vector3.one;
                template.gameObject.name = sb.AppendFormat("{0}", i).ToString();
                template.SetActive(false);

                items.Add(template);
            }
        }
        else
        {
            // A large enough pool is only deactivated, never trimmed, so it keeps its largest
            // size.
            for (int i = 0; i < items.Count; ++i)
                items[i].SetActive(false);
        }
    }
}
