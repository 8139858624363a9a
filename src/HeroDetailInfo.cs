/*
 * Sends a skill enchant request for one hero and handles the server's reply. In client-only mode
 * no packet goes out and TestRecvSkillEnchant is called directly. Otherwise RecvSkillEnchant is
 * registered as the handler, the four ushort fields are written and sent, and a wait indicator
 * stays up until the reply arrives.
 */
using UnityEngine;

public class HeroDetailInfo : MonoBehaviour
{
    public bool SendSkillEnchantReq(ushort heroUID, ushort skillLevel , ushort skillSlotNumber, ushort itemSlotNumber)
    {
        if (ClientGlobalDefine.clientOnly == true)
        {
            TestRecvSkillEnchant(heroUID, skillLevel, skillSlotNumber, itemSlotNumber);
            return true;
        }
        
        Net.Instance.AddNetworkFunction((ushort)_NetworkMessage.NETWORK_MSG_CM_REQ_SKILL_ENCHANT, RecvSkillEnchant);
        ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend((ushort)_NetworkMessage.NETWORK_MSG_CM_REQ_UPGRADE_HERO_SKILL);        
        // Fields are written in this order, and RecvSkillEnchant reads them back in the same order
        // after the result byte.
        packet.Add(ref heroUID);
        packet.Add(ref skillLevel);
        packet.Add(ref skillSlotNumber);
        packet.Add(ref itemSlotNumber);        

        Net.Instance.SendPacket(packet);

        Main.Instance.ShowWait();
        
        return true;
    }

    public bool RecvSkillEnchant(ClientNetwork.PacketRecv packet)
    {
        // The wait indicator is hidden before any check, so it is cleared even when the packet is
        // null or the result is a failure.
        Main.Instance.HideWait();
        if (packet == null) {
            return false;
        }
        sbyte result = -1;           
        packet.parse<sbyte>(ref result);
        // Any code other than SUCCESS ends here with false. NOT_MONEY shows the localized
        // gold-shortage text, and every other code shows its enum name.
        if (result != (sbyte)_SM_REP_SKILL_ENCHANT.SM_REP_SKILL_ENCHANT.SUCCESS)
        {
            switch ((_SM_REP_SKILL_ENCHANT.SM_REP_SKILL_ENCHANT)result)
            {
                case _SM_REP_SKILL_ENCHANT.SM_REP_SKILL_ENCHANT.NOT_MONEY:
                    {
                        ClientGameDefine.MsgNotify(Localization.Get("MSG_GOLD_SHORTAGE") , true);
                        return false;
                    }
                default:
                    break;
            }
            ClientGameDefine.MsgNotify(((_SM_REP_SKILL_ENCHANT.SM_REP_SKILL_ENCHANT)result).ToString() , false);
            return false;
        }
        ushort heroUID = 0;
        ushort skillLevel = 0;
        ushort skillSlotNumber = 0;
        ushort itemSlotNumber = 0;
        int Cost = 0;
        // On success the reply repeats the four request fields in send order, followed by an int
        // cost, so the parse order must match that layout.
        packet.parse<ushort>(ref heroUID);
        packet.parse<ushort>(ref skillLevel);
        packet.parse<ushort>(ref skillSlotNumber);
        packet.parse<ushort>(ref itemSlotNumber);
        packet.parse<int>(ref Cost);
        return true;
    }

    public bool TestRecvSkillEnchant(ushort heroUID, ushort skillLevel, ushort skillSlotNumber, ushort itemSlotNumber)
    {
        return true;
    }  
}
