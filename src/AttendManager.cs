/*
 * Shows the attendance card popup. Enabling it, or CheckStart's delayed call, runs Init. Init
 * reads the attendance type, state and day count from AccountDataManager, or fixed sample values
 * in client-only mode, then sets the title and week labels and calls InitCard. InitCard copies
 * consecutive attendance table rows into a weeks-by-days grid, finds the week holding the current
 * day count, and hands each AttendItemController cell its reward. SetWeekCard redraws the week
 * labels and the day cells for one week, and the week buttons call it. Any close runs OnDisable,
 * which resets AccountDataManager.AttendanceState to 0.
 */
using UnityEngine;

public class AttendManager : LobbyPopup {

	/// <summary>
	/// One reward slot: the table's day count, reward type, item id and amount.
	/// </summary>
	public struct AttendanceInfo
	{
		public byte Day ;
		public TypeREWARDTYPE.REWARD_TYPE	MyRewardType;
		public ushort ItemID;
		public uint ItemCount;
	}
	public UILabel _TitleText;
	public UILabel WelcomeUserText;
	
	public UILabel FullCheckRewardText;
	public UILabel WeekCheckText;
	
	
	public 	GameObject[] _AttendItem;
	
	/// <summary>
	/// Values copied from account data in Init. The type picks the title and the table start, the
	/// state decides how today's cell looks, and the day count is matched against each slot's Day.
	/// </summary>
	byte _AttendanceType;
	byte _AttendanceState;
	byte _AttendanceDays;
	
	public 	UIButtonEX[] _WeekButtonText;
	public 	GameObject[] SelectedBG;
	/// <summary>
	/// Week that contains the current day count. It is not reset between Init calls, so a count
	/// that matches no slot keeps the previous week.
	/// </summary>
	int PickWeek = 0;
	
	/// <summary>
	/// Real scale, saved while the popup is hidden behind the loading screen.
	/// </summary>
	Vector3 _OriginalScale;
	bool _ScaleHidden = false;
	
	public	GameObject Week1Check;
	public	GameObject Week2Check;
	public	GameObject Week3Check;
	public	GameObject Week4Check;
	
	public	GameObject DayItemSendObject;
	
	
	/// <summary>
	/// Indexed [week, day]; InitCard fills it and reads [3,6] as the full-month reward.
	/// </summary>
	public AttendanceInfo[,] MyAttendanceInfo = new AttendanceInfo[4,7];
	
	public void OnClickExitButton()
	{
		AccountDataManager.AttendanceState = 2;
		
		this.gameObject.SetActive(false) ;
	}	
	public override void Show()
	{
		base.Show();
	}
	
	protected override void OnDisable( )
	{
		base.OnDisable();
		
		// Runs on every close path, including the exit button and RefreshAll, so the state ends at
		// 0 and the previous page's popup is shown again.
		AccountDataManager.AttendanceState = 0;
	
		LobbyPage.Instance.VisiblePrePagePopupWindow(true);
	}	
	
	protected override void OnEnable( )
	{
		base.OnEnable();
		Init();
	}
	
	public override void RefreshAll()
	{
		base.RefreshAll();
	
		// Refreshing closes the popup, and OnDisable then does the cleanup.
		this.gameObject.SetActive(false) ;
	
	}		
	
	public	void	OnClickAttendButton()
	{		
		CheckStart();
	}
	
	void	CheckStart()
	{		
	
		this.gameObject.SetActive(true);
	
		// While the loading screen is up, the popup stays active but is shrunk to zero scale, and
		// Init is retried after 0.5 s. The flag saves the real scale only on the first hide, so
		// repeat calls never save zero. CancelInvoke keeps a single pending Init.
		if(LoadingScreen.Instance.isActiveAndEnabled)
		{
			
			if(!_ScaleHidden)
			{
				_OriginalScale = this.gameObject.transform.localScale;
				_ScaleHidden = true;
			}
			this.gameObject.transform.localScale = Vector3.zero;
			CancelInvoke("Init");
			Invoke("Init", 0.5f);
			return;
		}
		
	}
	
		
	// 초기 카드,셀 세팅
	public	void	Init()
	{
		this.gameObject.SetActive(true);
		// Restores the scale saved by CheckStart.
		if(_ScaleHidden)
		{
			this.gameObject.transform.localScale = _OriginalScale;
			_ScaleHidden = false;
		}
		if( ClientGlobalDefine.clientOnly )
		{
			// Client-only mode uses fixed values: type 1, state 1, day 25.
			_AttendanceType = 1;
			_AttendanceState = 1;
			_AttendanceDays = 25;
		}
		else
		{
			_AttendanceType = AccountDataManager.AttendanceType;
			_AttendanceState = AccountDataManager.AttendanceState;
			_AttendanceDays = AccountDataManager.AttendanceCount;
		}
		
		
		// Cleared here because SetWeekButton only turns checkmarks on.
		Week1Check.SetActive(false);
		Week2Check.SetActive(false);
		Week3Check.SetActive(false);
		Week4Check.SetActive(false);
		// Types outside these three leave the title text unchanged.
		switch((AttendanceType.ATTENDANCE_TYPE)_AttendanceType)
		{
			case AttendanceType.ATTENDANCE_TYPE.NEW_ACCOUNT:
				_TitleText.text= Localization.Get("NewCheckCard");
				break;
			case AttendanceType.ATTENDANCE_TYPE.DORMANT_ACCOUNT:
				_TitleText.text= Localization.Get("SpeCheckCard");
				break;
			case AttendanceType.ATTENDANCE_TYPE.ACTIVE_ACCOUNT:
				_TitleText.text= Localization.Get("NomalCheckCard");
				break;
		}
		
		WelcomeUserText.text = AccountDataManager.UserName;
		
		
		// Plain labels first; SetWeekCard then rewrites them with colour tags.
		_WeekButtonText[0].buttonLabel.text = string.Format(Localization.Get("CheckWeekly"), 1);
		_WeekButtonText[1].buttonLabel.text = string.Format(Localization.Get("CheckWeekly"), 2);
		_WeekButtonText[2].buttonLabel.text = string.Format(Localization.Get("CheckWeekly"), 3);
		_WeekButtonText[3].buttonLabel.text = string.Format(Localization.Get("CheckWeekly"), 4);
		if (_AttendanceState == 0)
		{
			DayItemSendObject.SetActive(false);
		}
		
		InitCard();
	}
	
	/// <summary>
	/// Week button handlers only change which week's cells are shown; PickWeek stays as InitCard
	/// set it.
	/// </summary>
	public	void	OneWeekButtonTouchEvent()
	{		
		SetWeekCard(0);
	}
	public	void	TwoWeekButtonTouchEvent()
	{		
		SetWeekCard(1);
	}
	public	void	ThreeWeekButtonTouchEvent()
	{		
		SetWeekCard(2);
	}
	
	public	void	FourWeekButtonTouchEvent()
	{		
		SetWeekCard(3);
	}
	
	private		void		InitCard()
	{		
		
		int		Index = 0;
		AttendanceInfo ptrAttendanceInfo = new AttendanceInfo();
		
		// First table row for this attendance type. -1 means none, so the popup reports a load
		// error and closes.
		Index = ClientTableDataBaseDefine.Attendance.GetStartIndex((TypeATTENDANCECHECKACCOUNT.ATTENDANCE_CHECK_ACCOUNT)_AttendanceType);
		
		if (Index == -1)
		{
			ClientGameDefine.MsgError("msg_LoadFail");
			
			this.gameObject.SetActive(false);
			return;
		}
		// Rows are read in order with one running index, so slot [w, d] comes from row start + w ×
		// DAY_MAX + d.
		for(int wIndex = 0; wIndex < (int)TypeATTENDANCECHECK.ATTENDANCE_CHECK_Value.ATTENDANCE_CHECK_WEEK_MAX ; wIndex++)
		{
			for(int dIndex = 0; dIndex < (int)TypeATTENDANCECHECK.ATTENDANCE_CHECK_Value.ATTENDANCE_CHECK_DAY_MAX; dIndex++)
			{
				
				ptrAttendanceInfo.Day = (byte)ClientTableDataBaseDefine.Attendance.GetIntColumn(Index,FieldAttendanceCheck.FIELD.XDAYCOUNT);			
				ptrAttendanceInfo.MyRewardType = (TypeREWARDTYPE.REWARD_TYPE)ClientTableDataBaseDefine.Attendance.GetIntColumn(Index,FieldAttendanceCheck.FIELD.REWARD_TYPE);
				ptrAttendanceInfo.ItemID  = (ushort)ClientTableDataBaseDefine.Attendance.GetIntColumn(Index,FieldAttendanceCheck.FIELD.REWARD_VALUE);
				ptrAttendanceInfo.ItemCount = (uint)ClientTableDataBaseDefine.Attendance.GetIntColumn(Index,FieldAttendanceCheck.FIELD.COUNT);
		
			
				MyAttendanceInfo[wIndex, dIndex] = ptrAttendanceInfo;
			
				Index++;
				// The slot whose Day equals the account's count sets PickWeek. For example, if the
				// Day column ran 1 to 28, a count of 25 would match week index 3.
				if( _AttendanceDays == ptrAttendanceInfo.Day)
				{
					PickWeek = wIndex;
				}
			
			}
			
			
			
		}	
		
		// Names the reward of the grid's last slot, [3,6].
		FullCheckRewardText.text = string.Format (Localization.Get("MonthAttend"), 
			GetItemName(MyAttendanceInfo[3,6].MyRewardType, MyAttendanceInfo[3,6].ItemID));		
		
		
		// Fills the cells with week 0 first; SetWeekCard below redraws them for PickWeek.
		for( int dIndex =0; dIndex < (int)TypeATTENDANCECHECK.ATTENDANCE_CHECK_Value.ATTENDANCE_CHECK_DAY_MAX; dIndex ++)
		{
			//보낸 일수보다 낮은 일수의 아이템들에 블라인드를 줘야함
			bool TempAlreadycheckedDay = (MyAttendanceInfo[0,dIndex].Day < _AttendanceDays)? true : false;
			
			if( _AttendanceDays == MyAttendanceInfo[0,dIndex].Day )
			{
				_AttendItem[dIndex].GetComponent<AttendItemController>().AttendItemSet(
				  	MyAttendanceInfo[0,dIndex].Day,MyAttendanceInfo[0,dIndex].MyRewardType,MyAttendanceInfo[0,dIndex].ItemID,MyAttendanceInfo[0,dIndex].ItemCount,
					TempAlreadycheckedDay ,true);
			}
			else
			{
				_AttendItem[dIndex].GetComponent<AttendItemController>().AttendItemSet(
				  	MyAttendanceInfo[0,dIndex].Day,MyAttendanceInfo[0,dIndex].MyRewardType,MyAttendanceInfo[0,dIndex].ItemID,MyAttendanceInfo[0,dIndex].ItemCount,
					TempAlreadycheckedDay ,false );
			}
		
		}
		//몇일이 남았냐에 따른 문구 출력
		if(PickWeek == 0)		
				WeekCheckText.text =string.Format(Localization.Get("Weeklyreward"),(7-_AttendanceDays));
		else
				WeekCheckText.text =string.Format(Localization.Get("Weeklyreward"),((PickWeek +1)*7 -_AttendanceDays));
			
		// The text above gives the days left in the current week as (PickWeek + 1) × 7 − count,
		// for example 4 × 7 − 25 = 3; week 0's branch, 7 − count, is the same formula.
		SetWeekCard(PickWeek);
		SetWeekButton();
	}
	

	
	/// <summary>
	/// Redraws week w. Its button gets the selected background and one colour tag. Buttons of weeks
	/// already passed (index below PickWeek) get a second tag, and the rest get a third. The day
	/// cells are then refilled from row w.
	/// </summary>
	private	void SetWeekCard(int w = 0 )
	{		
		
		
		
		switch(w)
		{	
		case 0:	
			
			SelectedBG[0].SetActive(true);
			_WeekButtonText[0].buttonLabel.text= "[000000]"+string.Format(Localization.Get("CheckWeekly"), 1)+ "[-]";	
			
			SelectedBG[1].SetActive(false);
			if(PickWeek>=2)	_WeekButtonText[1].buttonLabel.text= "[c6ff00]"+string.Format(Localization.Get("CheckWeekly"), 2)+ "[-]";	
			else _WeekButtonText[1].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 2)+ "[-]";	
			
			SelectedBG[2].SetActive(false);
			if(PickWeek>=3)	_WeekButtonText[2].buttonLabel.text= "[c6ff00]"+string.Format(Localization.Get("CheckWeekly"), 3)+ "[-]";
			else _WeekButtonText[2].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 3)+ "[-]";
						
			SelectedBG[3].SetActive(false);
			 _WeekButtonText[3].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 4)+ "[-]";
			 break;
		
		case 1:			
			
			SelectedBG[0].SetActive(false);
			if(PickWeek>=1)	_WeekButtonText[0].buttonLabel.text= "[c6ff00]"+string.Format(Localization.Get("CheckWeekly"), 1)+ "[-]";
			else _WeekButtonText[0].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 1)+ "[-]";
			
			SelectedBG[1].SetActive(true);
			_WeekButtonText[1].buttonLabel.text= "[000000]"+string.Format(Localization.Get("CheckWeekly"), 2)+ "[-]";	
			
			SelectedBG[2].SetActive(false);
			if(PickWeek>=3)	_WeekButtonText[2].buttonLabel.text= "[c6ff00]"+string.Format(Localization.Get("CheckWeekly"), 3)+ "[-]";
			else _WeekButtonText[2].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 3)+ "[-]";
						
			SelectedBG[3].SetActive(false);
			 _WeekButtonText[3].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 4)+ "[-]";
			 break;
		
		case 2:					
			SelectedBG[0].SetActive(false);
			if(PickWeek>=1)	_WeekButtonText[0].buttonLabel.text= "[c6ff00]"+string.Format(Localization.Get("CheckWeekly"), 1)+ "[-]";
			else _WeekButtonText[0].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 1)+ "[-]";
			
			SelectedBG[1].SetActive(false);
			if(PickWeek>=2)	_WeekButtonText[1].buttonLabel.text= "[c6ff00]"+string.Format(Localization.Get("CheckWeekly"), 2)+ "[-]";	
			else _WeekButtonText[1].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 2)+ "[-]";	
			
			SelectedBG[2].SetActive(true);
			 _WeekButtonText[2].buttonLabel.text= "[000000]"+string.Format(Localization.Get("CheckWeekly"), 3)+ "[-]";
		
			SelectedBG[3].SetActive(false);
			 _WeekButtonText[3].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 4)+ "[-]";
			 break;
		
		case 3:			
			SelectedBG[0].SetActive(false);
			if(PickWeek>=1)	_WeekButtonText[0].buttonLabel.text= "[c6ff00]"+string.Format(Localization.Get("CheckWeekly"), 1)+ "[-]";	
			else _WeekButtonText[0].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 1)+ "[-]";	
			
			SelectedBG[1].SetActive(false);
			if(PickWeek>=2)	_WeekButtonText[1].buttonLabel.text= "[c6ff00]"+string.Format(Localization.Get("CheckWeekly"), 2)+ "[-]";	
			else _WeekButtonText[1].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 2)+ "[-]";	
			
			SelectedBG[2].SetActive(false);
			if(PickWeek>=3)	_WeekButtonText[2].buttonLabel.text= "[c6ff00]"+string.Format(Localization.Get("CheckWeekly"), 3)+ "[-]";
			else _WeekButtonText[2].buttonLabel.text= "[FFD792FF]"+string.Format(Localization.Get("CheckWeekly"), 3)+ "[-]";
				
			SelectedBG[3].SetActive(true);
			 _WeekButtonText[3].buttonLabel.text= "[000000]"+string.Format(Localization.Get("CheckWeekly"), 4)+ "[-]";
			 break;
		}
		
		
		
		// Per cell: a Day below the count is blinded as checked, and a Day equal to it is today's
		// cell, whose look AttendItemController decides from AttendanceState.
		for( int dIndex =0; dIndex < (int)TypeATTENDANCECHECK.ATTENDANCE_CHECK_Value.ATTENDANCE_CHECK_DAY_MAX; dIndex ++)
		{
			//보낸 일수보다 낮은 일수의 아이템들에 블라인드를 줘야함
			bool TempAlreadycheckedDay = (MyAttendanceInfo[w,dIndex].Day < _AttendanceDays)? true : false;
			
			if( _AttendanceDays == MyAttendanceInfo[w,dIndex].Day )
			{
				_AttendItem[dIndex].GetComponent<AttendItemController>().AttendItemSet(
				  	MyAttendanceInfo[w,dIndex].Day,MyAttendanceInfo[w,dIndex].MyRewardType,MyAttendanceInfo[w,dIndex].ItemID,MyAttendanceInfo[w,dIndex].ItemCount,
					TempAlreadycheckedDay ,true);
			}
			else
			{
				_AttendItem[dIndex].GetComponent<AttendItemController>().AttendItemSet(
				  	MyAttendanceInfo[w,dIndex].Day,MyAttendanceInfo[w,dIndex].MyRewardType,MyAttendanceInfo[w,dIndex].ItemID,MyAttendanceInfo[w,dIndex].ItemCount,
					TempAlreadycheckedDay ,false );
			}
		
		}
	}
	
	/// <summary>
	/// Ticks each week before PickWeek; for example, PickWeek 2 ticks weeks 1 and 2.
	/// </summary>
	void    SetWeekButton()
	{
			switch(PickWeek)
			{
					case 0:
						break;
					case 1:
						Week1Check.SetActive(true);
						break;
					case 2:
						Week1Check.SetActive(true);
						Week2Check.SetActive(true);
					
						break;
					case 3:
						Week1Check.SetActive(true);
						Week2Check.SetActive(true);
						Week3Check.SetActive(true);			
						break;
			}
	}
	// 데이터에  따른 정보 출력. 함수로 따로  만들어  여기저기에서 쓰이도록함.
	public	string	GetItemName(TypeREWARDTYPE.REWARD_TYPE MyType, ushort ItemType)
	{
		
		// Same mapping and fallback as AttendItemController.GetItemName, so the full-month text
		// names rewards the same way the cell captions do.
		switch(MyType )
		{
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE1:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE1.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE4:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE5.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE3:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE4.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE5:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE6.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE2:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE3.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE0:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE2.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE6:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE7.ToString());
		case TypeREWARDTYPE.REWARD_TYPE.GACHA:		
			return ClientTableDataBaseDefine.Gacha.GetStringColumn( ItemType, FieldGacha.FIELD.NAME , true );
		
		case TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT:			
			return ClientTableDataBaseDefine.Equipment.GetStringColumn( ItemType, FieldEquipment.FIELD.NAME , true );
		
		case TypeREWARDTYPE.REWARD_TYPE.MATERIAL:			
			return ClientTableDataBaseDefine.Material.GetStringColumn( ItemType, FieldMaterial.FIELD.SHORTNAME , true );	
		
		
		case TypeREWARDTYPE.REWARD_TYPE.HERO:			
			return ClientTableDataBaseDefine.Hero.GetStringColumn( ItemType, FieldHero.FIELD.NAME , true );
		default:
			break;
		}
		
		return "없음";
	
	}
	
}
