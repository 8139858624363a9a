/*
 * Shows an equipment info popup built with Unity UI. InitInfo checks the equipment ID, starts an
 * asynchronous icon load whose callback GetItemImage sets the image sprite, and writes the name
 * and a description. The description lists the fixed options and, for main equipment only, the
 * random options. Awake registers the component as the static Instance and hides it, so it appears
 * only through InitInfo. OnClickExitButton hides the popup and, when a chat manager exists,
 * reactivates it along with the battle UI's dontTouch object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using TypeATTRIBUTE;

public class ChatItemInfoPopup : LobbyPopup {

	public static ChatItemInfoPopup Instance;

	public UnityEngine.UI.Text ItemName;
	public UnityEngine.UI.Text ItemDesc;
	public UnityEngine.UI.Image _MyItemImage;
	public UnityEngine.UI.Image _MyItemRankImage;

	public ABFunction callbackTierIconImageFunc;

	bool _isMainEquip;

	int MyAttrValue;

	public GameObject AttributeButton;
	public GameObject AttributeItem;

	public Sprite[] _Attribute = new Sprite[6];

	protected override void OnEnable()
	{
		base.OnEnable();

		AttributeButton.SetActive (false);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	void Awake()
	{
		Instance = this;
		this.gameObject.SetActive (false);
	}

	private bool GetItemImage(Object obj,string abName = "")
	{
		Texture2D tex = (Texture2D)obj;
		this._MyItemImage.sprite =  Sprite.Create(  (Texture2D)obj, new Rect (0, 0, tex.width, tex.height), new Vector2(0.5f,0.5f));
		return true;
	}

	List<int> _OptionType = new List<int> ();
	List<int> _OptionValue = new List<int> ();

	public void InitInfo(int _ItemTDBID, List<int>_ROptionType, List<int> _ROptionValue)
	{
		Main.Instance.ShowWait ();
		gameObject.SetActive (true);

		if (ClientTableDataBaseDefine.Equipment.Check (_ItemTDBID) == false) {
			Main.Instance.PopupDialogDefault (PopupDialog.Type.ConfirmButton,
				Localization.Get ("Notice"), Localization.Get ("msg_LoadFail"));
			Main.Instance.HideWait ();
			gameObject.SetActive (false);
			return;
		}
		// 아이템 아이콘 로딩
		StringBuilder sb = new StringBuilder ();

		string spritePath1 = ClientGameDefine.GetEquipmentSprite(_ItemTDBID, null,false);
		string iconBundlePath1 = ClientGameDefine.GetEquipmentIconBundleName(_ItemTDBID);
		int _tierType = ClientTableDataBaseDefine.Equipment.GetintColumn(_ItemTDBID, FieldEquipment.FIELD.RANK);
	

		callbackTierIconImageFunc = GetItemImage;
		StartCoroutine (ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine (iconBundlePath1,spritePath1, callbackTierIconImageFunc, SafeInstantiater.InstantiateType.UI, false));

		// A TYPE column value of 1 marks main equipment, which sets the flag passed to
		// GetItemOption and decides whether random options are listed.
		if (ClientTableDataBaseDefine.Equipment.GetintColumn (_ItemTDBID, FieldEquipment.FIELD.TYPE) == 1) {
			_isMainEquip = true;
		} else {
			_isMainEquip = false;
		}


		ItemName.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(_ItemTDBID, FieldEquipment.FIELD.NAME, true);
		sb.Remove (0,sb.Length);
		sb.AppendLine (ClientTableDataBaseDefine.Equipment.GetStringColumn(_ItemTDBID, FieldEquipment.FIELD.DESCRIPTION, true));

		sb.AppendLine ("");
		ItemDesc.text = sb.ToString ();

		if (_isMainEquip) {	//장비가 메인일경우 (하늘쿼츠가 투입이 되기때문에 표시)
			if (ClientGameDefine.GetItemOption (_ItemTDBID, ref _OptionType, ref _OptionValue,true)== false) {
				Main.Instance.PopupDialogDefault (PopupDialog.Type.ConfirmButton,
					Localization.Get ("Notice"), Localization.Get ("msg_LoadFail"));
				OnClickExitButton ();
			}
		} else {
			if (ClientGameDefine.GetItemOption (_ItemTDBID, ref _OptionType, ref _OptionValue,false)== false) {
				Main.Instance.PopupDialogDefault (PopupDialog.Type.ConfirmButton,
					Localization.Get ("Notice"), Localization.Get ("msg_LoadFail"));
				OnClickExitButton ();
			}
		}
		// Each fixed option becomes one line with its localized FieldEquipmentStatus.FIELD name, a
		// space and the value.
		for (int i = 0; i < _OptionType.Count; i++) {
			sb.Append (Localization.Get((FieldEquipmentStatus.FIELD)_OptionType[i]+""));
			sb.Append (" ");
			sb.AppendLine (_OptionValue [i].ToString ());
		}

		// Random options appear only for main equipment, and type 0 entries are skipped. The
		// random status NAME column is cast to FieldEquipmentStatus.FIELD to form the localization
		// key.
		if (_isMainEquip) {
			for (int i = 0; i < _ROptionType.Count; i++) {
				if (_ROptionType [i] == 0)
					continue;
				// Each random option is wrapped in a Unity rich-text color tag and ends with an
				// explicit newline.
				sb.Append ("<color=#ffff00ff>");
				sb.Append (Localization.Get((FieldEquipmentStatus.FIELD)ClientTableDataBaseDefine.EquipmentRandomStatus.GetintColumn(_ROptionType[i], FieldEquipmentRandomStatus.FIELD.NAME
					)+""));
				sb.Append (" ");
				sb.Append (_ROptionValue[i].ToString ());
				sb.Append ("</color>\n");
			}
		}
		ItemDesc.text = sb.ToString ();
		// Emptying the shared lists lets the next InitInfo call start without this call's options.
		_OptionType.Clear ();
		_OptionValue.Clear ();
		Main.Instance.HideWait ();
	}



	public void OnClickAttributeButton()
	{
		// The stored integer is cast to ATTRIBUTE, and any value outside the listed members logs
		// nothing.
		switch ((ATTRIBUTE)this.MyAttrValue) {
		case ATTRIBUTE.NONE:
			Debug.Log ("무속성입니다.");
			break;
		case ATTRIBUTE.FIRE:
			Debug.Log ("불속성입니다.");
			break;
		case ATTRIBUTE.WATER:	//물
			Debug.Log ("물속성입니다.");
			break;
		case ATTRIBUTE.WIND:	//바람
			Debug.Log ("바람속성입니다.");
			break;
		case ATTRIBUTE.LIGHT:	//광
			Debug.Log ("빛 속성");
			break;
		case ATTRIBUTE.DARK:	//음
			Debug.Log ("어둠 속성");
			break;
		}
	}	

	public void OnClickExitButton()
	{
		// Chat is restored when the popup closes, and dontTouch is re-enabled only when both the
		// chat manager and the battle UI exist.
		if (ChatManager._instance != null) {
			ChatManager._instance.gameObject.SetActive (true);
			if (BattleUI.Instance != null) {
				BattleUI.Instance.dontTouch.SetActive (true);
			}
		}
		this.gameObject.SetActive (false);
		Debug.Log ("ExitButton");
	}
}
