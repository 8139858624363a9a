/*
 * Shows one skill icon in the chat hero popup. Display resolves the hero's attribute and the skill
 * ID for a slot, then loads the icon asynchronously. Tapping it opens the tooltip on the
 * ChatHeroInfoPopup singleton with the stored skill, slot and attribute.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatHeroSkillInfoPopup : MonoBehaviour
{
    public Image SkillIcon;
    int heroid;
    int myslotnumber;
    TypeATTRIBUTE.ATTRIBUTE _myattr;
    int HeroSkillNumber;

    public void Display(int HeroUID, int SlotNumber)
    {
        //유닛이 없는 유닛이면
        if (!ClientTableDataBaseDefine.Hero.Check(HeroUID))
            return;

        // Reached only for heroes in the table; unknown IDs leave the previous skill and icon in
        // place.
        heroid = HeroUID;
        myslotnumber = SlotNumber;

        //우선 누구의 스킬인지 알아낸다.
        _myattr = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero.GetintColumn(HeroUID, FieldHero.FIELD.ATTRIBUTE);

        //위 영웅의 SkillUID 와 AtterUID를 통해 스킬을 추출
        Hero_Skill.FLAG _slottype = ClientGameDefine.GetSkillType(SlotNumber);

        //타입에 맞는 스킬 UID를 생성
        HeroSkillNumber = ClientTableDataBaseDefine.Hero.GetSkillWithSkillIndex(HeroUID, SlotNumber);        
        {
            // Bundle and icon names depend on both the skill number and the hero's attribute.
            string bundleName = ClientGameDefine.GetHeroSkillBundleName(HeroSkillNumber, _myattr);
            string iconName = ClientGameDefine.GetHeroSkillIconName(HeroSkillNumber, _myattr);
            StartCoroutine(
                ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(
                    bundleName,
                    iconName,
                    GetUnitFaceImage,
                    SafeInstantiater.InstantiateType.UI)
            );
        }
    }

    bool GetUnitFaceImage(Object obj, string abName)
    {
        Texture2D tempTex = obj as Texture2D;

        // Uses overrideSprite with the whole texture and a centred pivot.
        SkillIcon.overrideSprite = Sprite.Create(
                    obj as Texture2D,
                    new Rect(0f, 0f, tempTex.width, tempTex.height),
                    new Vector2(0.5f, 0.5f));
        return true;
    }

    public void OnClickSkillIcon()
    {
        ChatHeroInfoPopup.Instance.ShowSkillTooltip(HeroSkillNumber, myslotnumber, _myattr);
    }
}
