/*
 * Loads the four text prefabs and creates and pools one instance of each at startup. After that it
 * shows damage, critical or heal text by popping a pooled instance, placing it at a target
 * transform and setting its label. The static helpers do nothing until an instance has run Awake.
 */
using System.Collections.Generic;
using UnityEngine;
	
public class BattleTextManager : MonoBehaviour
{	
	/// <summary>
	/// Each value's number is used as an index into textList, so the order must match the load
	/// order in Awake.
	/// </summary>
	private enum TextType
	{
		Damage,
		Critical,
		Heal,
		Condition,
		
	}
	
	public static BattleTextManager Instance;
	
	private List<GameObject> textList;
	private void Awake()
	{
		// This must come before the warm-up loop, because creating a new pooled instance parents
		// it under Instance.transform.
		Instance = this;
		
		textList = new List<GameObject>();
		textList.Add(Resources.Load<GameObject>("UI/BattleText/DamageText"));
		textList.Add(Resources.Load<GameObject>("UI/BattleText/CriticalText"));
		textList.Add(Resources.Load<GameObject>("UI/BattleText/HealText"));
		textList.Add(Resources.Load<GameObject>("UI/BattleText/ConditionText"));  

		for(int i=0; i<textList.Count; ++i)
		{
			BattleText _battleText = BattleTextPool.Pop(textList, i);
			_battleText.gameObject.transform.parent = transform;
			_battleText.transform.localScale = Vector3.one;
			BattleTextPool.Push(_battleText);
		}
	}
	
	private void OnDestroy()
	{
		BattleTextPool.Clear();	
	}
	
	public UILabel CreateBattleText(int _index, Transform _link, string _text)
	{
		BattleText _battleText = BattleTextPool.Pop(textList, _index);
		
		// A popped text is not pushed back on these early returns; a reused one is already active
		// and goes back to the pool only through its own countdown.
		if(_battleText == null || _link == null)
		{
			return null;
		}
		GameObject _gameObject = _battleText.gameObject;
		if(_gameObject == null)
		{
			return null;
		}

		_gameObject.transform.parent = transform;
		_gameObject.transform.position = _link.position;
		
		if(_battleText.uiLabel == null)
			return null;

		_battleText.uiLabel.text = _text;
		
		return _battleText.uiLabel;
	}
	
	public static void CreateDamageText(Transform _link, int _damage, bool _critical)
	{
		if(Instance == null)
		{
			return;
		}
		TextType type = (_critical)? TextType.Critical : TextType.Damage;
		Instance.CreateBattleText((int)type, _link, _damage.ToString());	
	}
	public static void CreateDamageText(Transform _link, string msg, bool _critical)
	{
		if(Instance == null)
		{
			return;
		}
		TextType type = (_critical)? TextType.Critical : TextType.Damage;
		Instance.CreateBattleText((int)type, _link, msg);		
	}
	
	public static void CreateHealText(Transform _link, int _heal)
	{
		if(Instance == null)
		{
			return;
		}
		
		TextType type = TextType.Heal;
		Instance.CreateBattleText((int)type, _link, "+" + _heal.ToString());	
	}
	
}
