/*
 * Skill-tool control that plays voices on SkillToolManager's test unit. Initialize fills the popup
 * list, and a click maps the selected entry to a VoiceType and a sequence number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillToolVoiceControler : MonoBehaviour
{
    public UIPopupList voicePopupList;

    public void Initialize()
    {
        UnitBase _unit = SkillToolManager.Instance.testUnit;
        if (_unit == null)
            return;

        // Only these two entries come from here, and both play with sequence 0.
        voicePopupList.AddItem("Damage");
        voicePopupList.AddItem("Die");

        if (voicePopupList.items.Count > 0)
            voicePopupList.value = voicePopupList.items[0];
    }

    void OnClick()
    {
        UnitBase _unit = SkillToolManager.Instance.testUnit;
        if (_unit == null)
            return;

        // Contains is tested, but Remove strips from index 0, so the prefix must start the entry.
        if (voicePopupList.value.Contains("Attack_1_"))
        {
            // Prefixed entries carry their sequence after the prefix: "Attack_1_12" minus its
            // 9-character prefix leaves "12". A non-numeric remainder makes int.Parse throw.
            int sequence = int.Parse(voicePopupList.value.Remove(0, "Attack_1_".Length));
            _unit.PlayVoice(VoiceType.Attack_1, sequence);
        }
        else if (voicePopupList.value.Contains("Skill_1_"))
        {
            int sequence = int.Parse(voicePopupList.value.Remove(0, "Skill_1_".Length));
            _unit.PlayVoice(VoiceType.Skill_1, sequence);
        }
        else if (voicePopupList.value.Contains("Skill_2_"))
        {
            int sequence = int.Parse(voicePopupList.value.Remove(0, "Skill_2_".Length));
            _unit.PlayVoice(VoiceType.Skill_2, sequence);
        }
        else if(voicePopupList.value == "Damage")
            _unit.PlayVoice(VoiceType.Damage, 0);
        else if (voicePopupList.value == "Die")
            _unit.PlayVoice(VoiceType.Die, 0);
    }
}
