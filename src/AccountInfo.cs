/*
 * Shows the account's level, experience percentage and user name on NGUI labels, either read from
 * AccountDataManager or taken from the arguments given.
 */
using System;
using UnityEngine;

public class AccountInfo : MonoBehaviour 
{
	#region Public Variables
	//================================================================
	public UITexture		hiveIcon_;
	public UILabel			exp_;
	public GameObject		profilePreImage;
	public UILabel			accountLevel;
    public UILabel          userName;
	#endregion

    //! 서버에서 받은 데이터를 새로 빌드해야 하는 경우 있는 정보를 최신화.
    public void RefreshInfo()
    {
        accountLevel.text = AccountDataManager.level.ToString();

        int nextNeedExp = ClientTableDataBaseDefine.AccountExp.GetintColumnByLevel(AccountDataManager.level, FieldAccountExp.FIELD.NEEDEXP);
        // GetPercentage compares current exp with the NEEDEXP table value for the current level,
        // and Convert.ToInt32 then rounds to the nearest whole number, with halves going to the
        // even number, before the % sign is added.
        float expRatio = ClientUtilityDefine.GetPercentage((int)AccountDataManager.exp, nextNeedExp);
        exp_.text  = string.Format("{0}%", Convert.ToInt32(expRatio));

        userName.text = AccountDataManager.UserName;
    }

    //! 파라메터(경험치, 레벨, 닉네임)로 받은 값을 출력.
    public void RefreshInfo(float exp, int level, string name)
    {
        accountLevel.text   = level.ToString();
        // Unlike the other overload, exp is printed exactly as passed, with no rounding and no %
        // sign.
        exp_.text           = exp.ToString();
        userName.text       = name;
    }

    public void SetUserName(string _userName)
    {
        userName.text = _userName;
    }
}
