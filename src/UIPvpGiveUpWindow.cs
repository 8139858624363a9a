/*
 * Modal PVP window with two modes: a give-up confirmation and a notify mode that ends the battle.
 * While enabled it sets BattleUI's ignoreActionInput, and disabling clears it. In Notify mode a
 * 10-second countdown runs in Update. When it lapses, or when the right button is pressed first,
 * the window closes and SetBattleEnd gets the stored victory flag. OpenWindowType sets the mode
 * that both buttons act on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using EN_SERVER_COMMON;
using Text = UnityEngine.UI.Text;

public class UIPvpGiveUpWindow : UIBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public enum Type
	{
		None = 0,
		GiveUp,
		Notify
	}

	private Type currentWindowType = Type.None;
	public GameObject giveUpWindow;
	public GameObject notifyWindow;

	private bool updatePvpResultWindowOpenTimer = false;
	private float delayPvpResultWindowOpenTimer;

	/// <summary>
	/// OnEnable resets and stops the countdown. OpenWindowType activates the object before calling
	/// SetPvpResultWindowTimer, so the Notify countdown is not cancelled by this reset.
	/// </summary>
	protected override void OnEnable()
	{
		delayPvpResultWindowOpenTimer = 10f;
		updatePvpResultWindowOpenTimer = false;

		if (BattleUI.Instance)
			BattleUI.Instance.ignoreActionInput = true;
	}

	protected override void OnDisable()
	{
		if (BattleUI.Instance)
			BattleUI.Instance.ignoreActionInput = false;
	}

	private void Update()
	{
		if (updatePvpResultWindowOpenTimer)
		{
			delayPvpResultWindowOpenTimer -= Time.deltaTime;
			// The flag is cleared before deactivating so SetBattleEnd runs only once from the
			// countdown.
			if (delayPvpResultWindowOpenTimer < 0f)
			{
				updatePvpResultWindowOpenTimer = false;
				this.gameObject.SetActive(false);
				BattleController.Instance.SetBattleEnd(BattleController.isVictory);
			}
		}
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		BattleUI.Instance.UIClickCheck(); // 클릭 간격 확인
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		BattleUI.Instance.UIClickCheck(); // 클릭 간격 확인
	}

	public void SetPvpResultWindowTimer()
	{
		updatePvpResultWindowOpenTimer = true;
		delayPvpResultWindowOpenTimer = 10f;
	}

	public void OpenWindowType(Type _type)
	{
		this.gameObject.SetActive(true);

		currentWindowType = _type;
		if (_type == Type.GiveUp)
		{
			if(giveUpWindow)
				giveUpWindow.SetActive(true);

			if(notifyWindow)
				notifyWindow.SetActive(false);

		}
		else if (_type == Type.Notify)
		{
			SetPvpResultWindowTimer();

			if(notifyWindow)
				notifyWindow.SetActive(true);

			if(giveUpWindow)
				giveUpWindow.SetActive(false);
		}
	}

	/// <summary>
	/// 창에 있는 메뉴 버튼 클릭시
	/// </summary>
	public void ClickLeftButton()
	{
		BattleUI.Instance.UIClickCheck();

		if (currentWindowType == Type.GiveUp)
		{
			this.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// PVP UI에서 버튼 클릭시
	/// </summary>
	public void ClickRightButton()
	{
		BattleUI.Instance.UIClickCheck();

		// Confirming give-up sends the battle exit request and closes the window.
		if (currentWindowType == Type.GiveUp)
		{
			BattleController.SendBattleExit();
			this.gameObject.SetActive(false);
		}
		else if (currentWindowType == Type.Notify)
		{
			// In Notify mode this acts only while time remains; after that, Update has already
			// ended the battle and cleared the flag.
			if (delayPvpResultWindowOpenTimer > 0f)
			{
				updatePvpResultWindowOpenTimer = false;
				this.gameObject.SetActive(false);
				BattleController.Instance.SetBattleEnd(BattleController.isVictory);
			}
		}
	}
}
