/*
 * Shows a quest completion popup with two reward icon slots, then sends the player onward when it
 * closes. Set stores the quest ID, and RefreshAll makes sure the icons exist, activates the popup
 * and plays a celebration sound. Closing through OnConfirmButton deactivates the object, which
 * triggers OnDisable, and OnDisable calls OnConfirmButton again. The activeSelf check makes the
 * confirm logic run on only one of those passes. Confirming either ends the battle scene with the
 * request page reserved, or refreshes the gathering request page in the lobby.
 */
using UnityEngine;

public class AdventureQuestCompletePopup : LobbyPopup
{
	public UILabel licenceExpLabel;
	public UILabel professionLabel;
	public UILabel professionExpLabel;
	public UILabel coinLabel;
	public UILabel rewardLabel;

	public GameObject itemIconPrefab;
	public GameObject itemIconSlot1;
	private RewardItemSlot itemIcon1;
	public GameObject itemIconSlot2;
	private RewardItemSlot itemIcon2;

	private int questID;

	private void Awake()
	{
		Initialize();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		OnConfirmButton();
	}

	void Initialize()
	{
		// Awake and DisplayRewardItem both call this method, so the icons are created only while
		// either one is missing.
		if (itemIcon1 != null && itemIcon2 != null)
		{
			return;
		}

		// Each icon is instantiated from the prefab under its slot at zero local position and unit
		// scale, and its RewardItemSlot is looked up among its children.
		GameObject item1 = SafeInstantiater.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
		item1.name = "RewardItemIcon1";
		item1.transform.parent = itemIconSlot1.transform;
		item1.transform.localPosition = Vector3.zero;
		item1.transform.localScale = Vector3.one;
		itemIcon1 = item1.GetComponentInChildren<RewardItemSlot>();

		GameObject item2 = SafeInstantiater.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
		item2.name = "RewardItemIcon2";
		item2.transform.parent = itemIconSlot2.transform;
		item2.transform.localPosition = Vector3.zero;
		item2.transform.localScale = Vector3.one;
		itemIcon2 = item2.GetComponentInChildren<RewardItemSlot>();
	}

	public void Set(int _questID)
	{
		questID = _questID;
		RefreshAll();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

		DisplayRewardItem(questID);

		// Set does not activate the popup itself; this line is what opens it.
		gameObject.SetActive(true);

		SoundManager.Instance.PlayOneShotByAB("sound/ui.abd", "unlockcelebration", SoundManager.SoundType.UI);
	}

	void DisplayRewardItem(int _questID)
	{
		if (itemIcon1 == null || itemIcon2 == null)
		{
			Initialize();
		}
	}

	void OnConfirm()
	{
		// In battle, the reserved page name is set before the battle scene ends.
		if (StageManager.Mode == SceneMode.BattleInGame)
		{
			LobbyManager.ReservePageName = "AdventurerRequestPage";
			if (BattleController.Instance != null)
			{
				BattleController.Instance.OnBattleSceneEnd();
			}
		}
		else
		{
			GameObject pageObj = UIPageManager.GetPage("GatheringRequestPage", "UI_Page");
			if (pageObj != null)
			{
				GatheringRequestPage page = pageObj.GetComponent<GatheringRequestPage>();
				if (page != null)
				{
					page.RefreshAll();
				}
			}
		}
	}

	public void OnConfirmButton()
	{
		// Trace: a button click while the popup is active in the hierarchy calls SetActive(false),
		// which fires OnDisable. OnDisable re-enters this method, and because activeSelf is now
		// false, the re-entered call runs the confirm branch. The outer call then returns so that
		// branch runs once. If a parent is inactive, OnDisable does not fire, and execution
		// continues here.
		if (gameObject.activeSelf)
		{
			bool runsOnDisable = gameObject.activeInHierarchy;
			gameObject.SetActive(false);
			if (runsOnDisable)
			{
				return;
			}
		}

		// While IsProfessionSkillLvUp is true, OnConfirm is not called from this method.
		if (AdventurerAssociationManager.Instance.IsProfessionSkillLvUp())
		{
			// 프페 스킬 레벨업
		}
		else
		{
			OnConfirm();
		}
	}

	void OnConfirmIsProfessionSkillLvUpDialog()
	{
		// The profession skill level-up state is reset before the usual confirm routing.
		AdventurerAssociationManager.Instance.InitializeProfessionSkillLvUp();
		OnConfirm();
	}
}
