/*
 * Keeps one stack of inactive texts per prefab index and reuses them before cloning new ones. Push
 * hides and clears a text and files it under its ResourceIndex. Pop either revives and resets a
 * stacked text or instantiates the prefab under BattleTextManager.Instance, so that instance must
 * exist. defaultScale remembers each prefab's label scale, taken at the first clone, and restores
 * it on reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleTextPool
{
	private static SortedList<int,Stack<BattleText>> battleTextPool = new SortedList<int, Stack<BattleText>>();
	private static SortedList<int,Vector3> defaultScale = new SortedList<int, Vector3>();
	
	public static void Push(BattleText _battleText)
	{
		_battleText.gameObject.SetActive(false);
		_battleText.uiLabel.text = string.Empty;
		_battleText.uiLabel.enabled = false;
		_battleText.uiLabel.gameObject.SetActive(false);
	
		Stack<BattleText> _battleTextStack = null;
		battleTextPool.TryGetValue(_battleText.ResourceIndex, out _battleTextStack);
		
		if(_battleTextStack != null)
		{
			_battleTextStack.Push(_battleText);
		}
		else
		{
			_battleTextStack = new Stack<BattleText>();
			_battleTextStack.Push(_battleText);
			battleTextPool.Add(_battleText.ResourceIndex,_battleTextStack);
		}
	}
	
	public static BattleText Pop (List<GameObject> _textList, int _index)
	{
		if(_textList == null)
		{
			return null;
		}
		
		
		BattleText _pop = null;
		Stack<BattleText> battleTextStack = null;
		battleTextPool.TryGetValue(_index,out battleTextStack);
		
		if(battleTextStack != null && battleTextStack.Count > 0)
		{
			_pop = battleTextStack.Pop();
			
			// A destroyed or null entry is dropped from the stack here, and the code falls through
			// to cloning a fresh one.
			if(_pop != null && _pop.gameObject != null)
			{
				GameObject gameObject = _pop.gameObject;
				gameObject.SetActive(true);
				gameObject.transform.localScale = Vector3.one;
				
				_pop.uiLabel.enabled = true;
				_pop.uiLabel.alpha = 1;
				_pop.uiLabel.gameObject.SetActive(true);
				
				_pop.tweenAlpha.enabled = true;
				_pop.tweenAlpha.from = 1;
				_pop.tweenAlpha.value = 1;
				// Restarts the fade from fully visible to transparent over the tween's configured
				// duration.
				TweenAlpha.Begin(_pop.uiLabel.gameObject,_pop.tweenAlpha.duration,0);
				
				Transform _ltf = _pop.uiLabel.gameObject.transform;
				_ltf.localPosition = Vector3.zero;
				_ltf.localScale = defaultScale[_index];
				_ltf.rotation = Quaternion.identity;
				
				_pop.ani.ResetAnimation();
				return _pop;
			}
		}
		GameObject _clone = (GameObject)GameObject.Instantiate(_textList[_index]);
		_clone.transform.parent = BattleTextManager.Instance.transform;
		_clone.transform.localScale = Vector3.one;
		_pop = _clone.GetComponent<BattleText>();
		_pop.ResourceIndex = _index;
		
		// This is overwritten on every clone, so it holds the label scale of the most recent
		// clone.
		defaultScale[_index] = _pop.uiLabel.gameObject.transform.localScale;

		ClientGameDefine.HideInHierarchy(_clone);

		// Clones survive scene loads, so only Clear destroys them, and only those sitting in the
		// pool.
		GameObject.DontDestroyOnLoad(_clone);
		return _pop;
	}
	
	public static void Clear()
	{
		foreach(KeyValuePair<int,Stack<BattleText>> _battleTextStack in battleTextPool)
		{
			if(_battleTextStack.Value != null)
			{
				foreach(BattleText _battleText in _battleTextStack.Value)
				{
					if(_battleText != null)
					{
						GameObject.Destroy(_battleText.gameObject);
					}
				}
			}
		}
		
		battleTextPool.Clear();
	}
}
