/*
 * Creates six material icons from itemIconPrefab under its grid on Awake, copies the grid's
 * IconScaleModifier onto the new children and repositions the grid; nameLabel is not filled here.
 */
using UnityEngine;

public class ProductionListItem : MonoBehaviour
{
    private const int itemSlotCount = 6;

    public UILabel nameLabel;
    public UIGrid grid;

    public GameObject itemIconPrefab;

    void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        for (int i = 0; i < itemSlotCount; ++i)
        {
            GameObject materialItemObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
            materialItemObject.name = "MaterialItem_" + i.ToString();
            materialItemObject.transform.parent = grid.transform;
            materialItemObject.transform.localPosition = Vector3.zero;
            materialItemObject.transform.localScale = Vector3.one;

            MaterialSlot itemSlot = materialItemObject.GetComponent<MaterialSlot>();
            if (itemSlot == null)
            {
                continue;
            }
        }

        // Runs after all six icons exist, so the copy reaches each of them.
        IconScaleModifier scale = grid.GetComponent<IconScaleModifier>();
        scale.CopyComponentToChild();

        grid.Reposition();
    }
}
