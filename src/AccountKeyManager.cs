/*
 * Runs a one-second countdown for a stage-key block. SetTime loads ChargeTick and raises
 * isBlock_StageKey. While the flag holds, LateUpdate counts down about once per real-time second;
 * at zero it lowers the flag and sends packet 211 through Net. GetRemainTime formats the remaining
 * count for display.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccountKeyManager : ISingletonDontDestroy<AccountKeyManager>
{
    private double StartTime;
    public bool isBlock_StageKey;
    [SerializeField]
    private uint ChargeTick;

    public void Init()
    {
        StartTime = Time.realtimeSinceStartup;
        isBlock_StageKey = false;
        ChargeTick = 0;
    }

    void LateUpdate()
    {
        if (!isBlock_StageKey)
        {
            return;
        }

        double CurrentTime = Time.realtimeSinceStartup;
        // Each tick is measured from the previous tick, not from a fixed schedule, so it lands on
        // the first frame past one second. SetTime(3) gives three decrements, then the send on the
        // fourth tick.
        if (CurrentTime > (StartTime + 1))
        {
            if (ChargeTick <= 0 && isBlock_StageKey)
            {
                isBlock_StageKey = false;
                ChargeTick = 0;
                ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(211);

                // 전송
                Net.Instance.SendPacket(packet);
            }
            else
            {
                ChargeTick--;
            }
            StartTime = CurrentTime;
        }
    }

    /// <summary>
    /// Zero clears the block without sending. StartTime is left as it was, so the first decrement
    /// can come on the very next frame.
    /// </summary>
    public void SetTime(uint GetChargeTime)
    {
        if (GetChargeTime < 1)
        {
            isBlock_StageKey = false;
            return;
        }
        ChargeTick = GetChargeTime;
        isBlock_StageKey = true;
    }

    public string GetRemainTime()
    {
        return TimeCal();
    }

    private string TimeCal()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Remove(0, sb.Length);

        uint RemainTime = ChargeTick;
        uint Day = 0;
        uint Hour = 0;
        uint Min = 0;
        uint Sec = 0;

        // With ChargeTick 125, Min is 2 and Sec is 5, giving "02:05". Only minutes (0–59) and
        // seconds make it into the string.
        Sec = RemainTime % 60;
        Min = (RemainTime / 60) % 60;
        Hour = (RemainTime / (3600)) % 24;
        Day = RemainTime / (86400);
        
        sb.Append(string.Format("{0:00}", Min));
        sb.Append(":");
        sb.Append(string.Format("{0:00}", Sec));
        return sb.ToString();
    }

    protected override void OnDestroy()
    {
    }
}
