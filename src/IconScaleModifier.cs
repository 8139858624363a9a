/*
 * Rescales slot widgets under this GameObject so each displays at width by height pixels, by
 * calling each slot's SetScaleBySize. Start does this once for item, unit, skill and material
 * slots, including inactive ones. CopyComponentToChild puts a copy of this component on each
 * active item, unit and skill slot below it.
 */
using UnityEngine;

public class IconScaleModifier : MonoBehaviour {

    // Icon 크기
    public float width = 84f;
    public float height = 84f;

    void Start () {        
        this.UpdateScale();
    }

    public void CopyComponentToChild()
    {
        BaseItemSlot[] itemSlots = this.GetComponentsInChildren<BaseItemSlot>();
        for(int i = 0; i < itemSlots.Length; i++)
        {
            ClientUtilityDefine.CopyComponent<IconScaleModifier>(this, itemSlots[i].gameObject);
        }
        
        UnitSlot[] unitSlots = this.GetComponentsInChildren<UnitSlot>();
        for(int i = 0; i < unitSlots.Length; i++)
        {
            ClientUtilityDefine.CopyComponent<IconScaleModifier>(this, unitSlots[i].gameObject);
        }

        BaseSkillSlot[] skillSlots = this.GetComponentsInChildren<BaseSkillSlot>();
        for(int i = 0; i < skillSlots.Length; i++)
        {
            ClientUtilityDefine.CopyComponent<IconScaleModifier>(this, skillSlots[i].gameObject);
        }
            
      
    }

    public void UpdateScale()
    {
        // Passing true includes inactive children, so slots that are hidden at Start are scaled
        // too; GetComponentsInChildren also searches this GameObject itself.
        BaseItemSlot[] itemSlots = this.GetComponentsInChildren<BaseItemSlot>(true);
        for(int i = 0; i < itemSlots.Length; i++)
        {
            itemSlots[i].SetScaleBySize(width, height);
        }
        
        UnitSlot[] unitSlots = this.GetComponentsInChildren<UnitSlot>(true);
        for(int i = 0; i < unitSlots.Length; i++)
        {
            unitSlots[i].SetScaleBySize(width, height);
        }

        BaseSkillSlot[] skillSlots = this.GetComponentsInChildren<BaseSkillSlot>(true);
        for (int i = 0; i < skillSlots.Length; i++)
        {
            skillSlots[i].SetScaleBySize(width, height);
        }

        BaseMaterialSlot[] materialSlots = this.GetComponentsInChildren<BaseMaterialSlot>(true);
        for(int i = 0; i < materialSlots.Length; i++)
        {
            materialSlots[i].SetScaleBySize(width,height);
        }
    }

    /// <summary>
    /// Scales item and unit slots under the given object but skill slots under this component's own
    /// object, and does not touch material slots.
    /// </summary>
    public void UpdateScale(GameObject _gameObject)
    {
        // Without the true argument only active children are found, unlike the parameterless
        // UpdateScale.
        BaseItemSlot[] itemSlots = _gameObject.GetComponentsInChildren<BaseItemSlot>();
        for(int i = 0; i < itemSlots.Length; i++)
        {
            itemSlots[i].SetScaleBySize(width, height);
        }
        
        UnitSlot[] unitSlots = _gameObject.GetComponentsInChildren<UnitSlot>();
        for (int i = 0; i < unitSlots.Length; i++)
        {
            unitSlots[i].SetScaleBySize(width, height);
        }

        // 스킬은 갯수가 2개밖에 안되서 어차피 static이라 자기 자식 기준으로 처리
        BaseSkillSlot[] skillSlots = this.GetComponentsInChildren<BaseSkillSlot>();
        for (int i = 0; i < skillSlots.Length; i++)
        {
            skillSlots[i].SetScaleBySize(width, height);
        }
    }
}
