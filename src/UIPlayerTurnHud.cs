/*
 * Turn HUD with two slots, one for the master and one for the member, each with a "my turn" view
 * and a "not my turn" view. Show makes the HUD visible only in Raid, or in Arena when
 * BattleUI.state is not NONE, and hides it in every other case. SetUIType chooses mark sprites by
 * battle type; in Arena it shows only one slot, the master's when _myPosition is true, in its turn
 * view. SetUserTurn swaps which slot shows its turn view, and DeadUser moves a slot to the
 * not-turn view without its gradient and gives it the last mark sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerTurnHud : MonoBehaviour
{
    /// <summary>
    /// Serializable so that both slots can be wired in the inspector.
    /// </summary>
    [System.Serializable]
    public struct UserTurnData
    {
        public GameObject parentObject;

        public GameObject myTurnObject;
        public Text userBigName;
        public Image turnTimerGauge;
        public Text turnTimer;

        public GameObject notMyTurnObject;
        public GameObject notMyturnGradientBG;
        public Text userSmallName;
        public Image mark;
    }
    public UserTurnData masterData;
    public UserTurnData memberData;

    /// <summary>
    /// SetUIType reads indices 0 to 2 and DeadUser reads the last element, whatever length the
    /// inspector gives the array.
    /// </summary>
    public Sprite[] markSprite = new Sprite[4];




    public void Show(bool _show)
    {
        if(_show)
        {
            // When showing, the battle type decides the result and _show only selects this branch;
            // hiding always works.
            if (StageManager.BattleType == ClientGameDefine.BattleType.Raid)              
            {
                this.gameObject.SetActive(_show);
            }
            else if (StageManager.BattleType == ClientGameDefine.BattleType.Arena)
            {
                if (BattleUI.state == BattleUIState.NONE)
                {
                    this.gameObject.SetActive(false);
                }
                else
                {
                    this.gameObject.SetActive(true);
                }
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            this.gameObject.SetActive(_show);
        }
    }




    public void SetUIType(bool _myPosition = false)
    {
        if ( StageManager.BattleType == ClientGameDefine.BattleType.Arena )
        {
            masterData.mark.sprite = this.markSprite[1];
            memberData.mark.sprite = this.markSprite[2];

            if (_myPosition)
            {
                masterData.parentObject.SetActive(true);
                masterData.myTurnObject.SetActive(true);
                masterData.notMyTurnObject.SetActive(false);
                memberData.parentObject.SetActive(false);
            }
            else
            { 
                masterData.parentObject.SetActive(false);                
                memberData.parentObject.SetActive(true);
                memberData.myTurnObject.SetActive(true);
                memberData.notMyTurnObject.SetActive(false);
            }            
        }
        else if ( StageManager.BattleType == ClientGameDefine.BattleType.Raid )
        {
            // In Raid only the marks change, and slot visibility is left as it is.
            masterData.mark.sprite = this.markSprite[0];
            memberData.mark.sprite = this.markSprite[2];
        }
    }

    public void Set1stSlotUserName(string _name)
    {
        // The chained assignment writes the same name into both the large and the small label.
        masterData.userBigName.text = masterData.userSmallName.text = _name;
    }

    public void Set2ndSlotUserName(string _name)
    {
        memberData.userBigName.text = memberData.userSmallName.text = _name;
    }

    public void SetUserTurn(TeamMember.FLAG _teamMember)
    {
        if (_teamMember == TeamMember.FLAG.MASTER)
        {
            masterData.myTurnObject.SetActive(true);
            memberData.myTurnObject.SetActive(false);

            masterData.notMyTurnObject.SetActive(false);
            memberData.notMyTurnObject.SetActive(true);
        }
        else if (_teamMember == TeamMember.FLAG.MEMBER1)
        {
            masterData.myTurnObject.SetActive(false);
            memberData.myTurnObject.SetActive(true);

            masterData.notMyTurnObject.SetActive(true);
            memberData.notMyTurnObject.SetActive(false);
        }
        else
        {
            // Any flag other than MASTER or MEMBER1 puts both slots in the not-turn view.
            masterData.myTurnObject.SetActive(false);
            memberData.myTurnObject.SetActive(false);

            masterData.notMyTurnObject.SetActive(true);
            memberData.notMyTurnObject.SetActive(true);
        }
    }

    /// <summary>
    /// Flags other than MASTER and MEMBER1 are ignored. A later SetUserTurn call can switch a dead
    /// slot's turn view back on.
    /// </summary>
    public void DeadUser(TeamMember.FLAG _teamMember)
    {
        if (_teamMember == TeamMember.FLAG.MASTER)
        {
            masterData.notMyTurnObject.SetActive(true);
            masterData.notMyturnGradientBG.SetActive(false);
            masterData.myTurnObject.SetActive(false);
            masterData.mark.sprite = this.markSprite[this.markSprite.Length-1];
        }
        else if (_teamMember == TeamMember.FLAG.MEMBER1)
        {
            memberData.notMyTurnObject.SetActive(true);
            memberData.notMyturnGradientBG.SetActive(false);
            memberData.myTurnObject.SetActive(false);
            memberData.mark.sprite = this.markSprite[this.markSprite.Length-1];
        }
    }
}
