/*
 * Shows a monster's icon, name, level, battle power, move and attack range, skills and
 * description. Awake spawns the monster icon and four skill slots under skillGrid, copies the
 * grid's scale modifier to them and moves everything to the popup layer. Display activates the
 * popup first and then fills each section from the Monster and MonsterStat tables.
 */
using UnityEngine;

public class MonsterInfoPopup : MonoBehaviour
{
	public GameObject                               slotParent = null;
	private MonsterSlot                             slot = null;
	public UILabel                                  nameLabel = null;
    public UILabel                                  levelLabel = null;
    public UILabel                                  descLabel = null;
    public UILabel                                  battlePowerLabel = null;
    public UILabel                                  moveRangeLabel = null;
    public UILabel                                  attackRangeLabel = null;
    public UIGrid                                   skillGrid = null;
    public GameObject                               monsterIconPrefab = null;
    public GameObject                               skillSlotPrefab = null;
    public UISprite[]                               starRank = new UISprite[6];
	
	private void Awake()
	{
		Initialize();
	}
	
	private void Initialize()
	{
		GameObject instance = (GameObject)ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(monsterIconPrefab, SafeInstantiater.InstantiateType.UI);
		instance.name = "MonsterIcon";
		instance.transform.parent = slotParent.transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		slot = instance.GetComponent<MonsterSlot>();
		ClientUtilityDefine.SetLayerRecursive(instance.transform, LayerMask.NameToLayer("UI_Popup"));

        // Exactly four skill slots are made, and ShowSkill later passes each one its index 0 to 3.
        for(int i=0; i<4; i++)
		{
			GameObject skillInstance = (GameObject)ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(skillSlotPrefab, SafeInstantiater.InstantiateType.UI);
			skillInstance.name = "SkillIcon_" + i;
			skillInstance.transform.parent = skillGrid.transform;
			skillInstance.transform.localPosition = Vector3.zero;
			skillInstance.transform.localScale = Vector3.one;
		}		
	
		// By this point the loop has already parented the four slots; the modifier is then copied
		// and the grid repositioned.
		IconScaleModifier iconScaleModifier = skillGrid.GetComponent<IconScaleModifier>();
		iconScaleModifier.CopyComponentToChild();
		skillGrid.Reposition();
		ClientUtilityDefine.SetLayerRecursive(skillGrid.gameObject.transform, LayerMask.NameToLayer("UI_Popup"));
	}

	public void Display(int _monsterID, int _level)
	{
		// Activating first means Unity runs Awake on a never-activated object here, so slot exists
		// before ShowIcon uses it.
		gameObject.SetActive(true);
		ShowIcon(_monsterID);
		ShowName(_monsterID);
        ShowLevel(_level);
        ShowStat(_monsterID);
        ShowSkill(_monsterID);
        ShowDesc(_monsterID);
	}

	private void ShowIcon(int _monsterID)
	{
		slot.Display(_monsterID);		
	}

	/// <summary>
	/// Shows the first _starRank stars: 3 turns on indices 0-2 and turns off 3-5, 0 hides all, and
	/// any value of 6 or more shows all.
	/// </summary>
	private void ShowStarRank(int _starRank)
	{		
		for(int i=0; i<starRank.Length; i++)
		{
			if(_starRank > i)
			{
				starRank[i].gameObject.SetActive(true);
			}
			else
			{
				starRank[i].gameObject.SetActive(false);
			}
		}		
	}

    private void ShowName(int _monsterID)
    {
        string nameKey = ClientTableDataBaseDefine.Monster.GetStringColumn(_monsterID, FieldMonster.FIELD.Name);
        nameLabel.text = Localization.Get(nameKey);
    }

    private void ShowLevel(int _level)
    {
            levelLabel.text = _level.ToString();
            levelLabel.gameObject.SetActive(true);

            // The same level is also passed to the icon so both displays agree.
            slot.SetLevel(_level, 0, false);
    }

	private void ShowStat(int _monsterID)
	{
		// Battle power is the sum of five stat columns, each cut to an int first. For example,
		// 100.9, 20.5, 10, 5.2 and 3.7 give 100+20+10+5+3 = 138.
		int cHP = (int)ClientTableDataBaseDefine.MonsterStat.GetFloatColumn(_monsterID, FieldMonsterStat.FIELD.StatusHP);
		int cAP = (int)ClientTableDataBaseDefine.MonsterStat.GetFloatColumn(_monsterID, FieldMonsterStat.FIELD.StatusAP);
		int cAC = (int)ClientTableDataBaseDefine.MonsterStat.GetFloatColumn(_monsterID, FieldMonsterStat.FIELD.StatusAC);
		int cMP = (int)ClientTableDataBaseDefine.MonsterStat.GetFloatColumn(_monsterID, FieldMonsterStat.FIELD.SPECIAL_ATTACK);
		int cMD = (int)ClientTableDataBaseDefine.MonsterStat.GetFloatColumn(_monsterID, FieldMonsterStat.FIELD.StatusDodge);
		int sum = cHP + cAP + cAC + cMP + cMD;

		battlePowerLabel.text = sum.ToString();
        // Move and attack range are read as ints from the same MonsterStat row.
        int moveRange = ClientTableDataBaseDefine.MonsterStat.GetintColumn(_monsterID, FieldMonsterStat.FIELD.Move);
        moveRangeLabel.text = moveRange.ToString();
        int attack = ClientTableDataBaseDefine.MonsterStat.GetintColumn(_monsterID, FieldMonsterStat.FIELD.AttackRange);
        attackRangeLabel.text = attack.ToString();
	}

    private void ShowSkill(int _monsterID)
    {
		var skillSlotList = skillGrid.GetChildList();
		for(int i=0, max=skillSlotList.Count; i<max; i++)
		{
			// Children without a MonsterSkillSlot are skipped; i follows the order GetChildList
			// returns.
			MonsterSkillSlot skillSlot = skillSlotList[i].GetComponent<MonsterSkillSlot>();
			if(skillSlot == null)
			{continue;}

			skillSlot.Display(_monsterID, i);
		}
    }
   		
	private void ShowDesc(int _monsterID)
	{
		string descKey = ClientTableDataBaseDefine.Monster.GetStringColumn(_monsterID, FieldMonster.FIELD.DescKey);
		descLabel.text = Localization.Get(descKey);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
