/*
 * Displays battle turn order as a row of portrait elements and animates them when the order
 * changes. Init orders the child TurnTableAnimation elements by their numeric names and records
 * each slot's local position. SetTableInfo then binds units to elements one by one and stores the
 * element index on the unit as turnTableIndex. ChangeUpdateTurnTable is a coroutine that compares
 * the new order with the snapshot kept from its previous call and moves each unit's own element
 * between slot positions, so an element follows its unit while faceImgPositions belong to slots.
 * ShowSelectTarget and HideSelectTarget place and remove highlight effects over those elements.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class UITurnTableSystem : MonoBehaviour 
{
    private const int MAX_TURN_TABLE_COUNT = 7; // Max FaceImagesCount

    public List<TurnTableAnimation> elements = new List<TurnTableAnimation>();
    public Sprite[] portraitBorderSprite = new Sprite[4]; // 0:my_player 1:my_player_party 2:other_player 3:other_player_party
    
    /// <summary>
    /// Indexed by slot: slot i holds the local position of the child named i at the time Init ran.
    /// </summary>
    [HideInInspector]   public Vector3[] faceImgPositions; // TurnTable 에 표시할 Element 위치값(초상화)
    
    /// <summary>
    /// Snapshot of the order passed to the last ChangeUpdateTurnTable call. While it is empty, the
    /// next call plays the opening slide-in.
    /// </summary>
    private List<UnitBase> prevTurnOrderUnits = new List<UnitBase>();// Current 랑 비교 할 리스트
    private List<GameObject> selectFXLists = new List<GameObject>();
    

    public GameObject selectPlayerFX;
    public GameObject selectEnemyFX;

    private int settingCount;
    /// <summary>
    /// False while ChangeUpdateTurnTable is running and true once it has taken its final snapshot;
    /// read through IsFinishUpdate.
    /// </summary>
    private bool finishUpdate;

    public bool IsFinishUpdate
    {
        get { return finishUpdate; }
    }

    #region NGUI System

    public void Awake()
    {
        Init();
    }

    public void Init()
    {
        // Element들을 받아온 후 숫자 순으로 나열하도록 한다.
        settingCount = 0;
        TurnTableAnimation[] tmpControl = GetComponentsInChildren<TurnTableAnimation>();
        faceImgPositions = new Vector3[tmpControl.Length];
        
        // For each slot index i, the child whose name is exactly i ("0", "1", ...) is found, so
        // elements ends up in numeric order whatever the hierarchy order. A slot with no matching
        // child keeps a zero position and adds no element.
        for (int i = 0; i < tmpControl.Length; ++i)
        {
            for (int t = 0; t < tmpControl.Length; ++t)
            {
                if (i.ToString() == tmpControl[t].gameObject.name)
                {
                    Vector3 tmp = tmpControl[t].transform.localPosition;
                    faceImgPositions[i] = tmp;
                    elements.Add(tmpControl[t]);
                    break;
                }
            }

        }
    }
    #endregion
    
	public void SetTableInfo(UnitBase _unit, bool _isRaid = false)
	{
		// Units receive indexes in call order, so the first unit set gets element 0. Only Init
		// resets settingCount.
		_unit.turnTableIndex = settingCount;

		// Once MAX_TURN_TABLE_COUNT slots are used, a copy of element 0 is created and named by
		// its index, so each bound unit still gets its own element.
		if (settingCount >= MAX_TURN_TABLE_COUNT)
		{
			TurnTableAnimation temp = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(elements[0], SafeInstantiater.InstantiateType.UI) as TurnTableAnimation;
			temp.transform.SetParent(transform);
			temp.transform.localScale = Vector3.one;
			temp.gameObject.name = settingCount.ToString();
			elements.Add(temp);
		}
            
	    elements[settingCount].ownerUnit = _unit;
        CreateSelectFX(_unit.ObjectType);
        
        {
            // Arena borders follow teamIndex: team 1 gets sprite 1 and any other team sprite 3.
            // Other battle types follow myUnit and get sprite 1 or sprite 0.
            if (StageManager.BattleType == ClientGameDefine.BattleType.Arena)
            {
                if (_unit.teamIndex == 1)
                {
                    elements[settingCount].SetPortraitBorderSprite(portraitBorderSprite[1]);
                }
                else
                {
                    elements[settingCount].SetPortraitBorderSprite(portraitBorderSprite[3]);
                }
            }
            else 
            {
                if(_unit.myUnit)
                {
                    elements[settingCount].SetPortraitBorderSprite(portraitBorderSprite[1]);
                }
                else
                {
                    elements[settingCount].SetPortraitBorderSprite(portraitBorderSprite[0]);
                }
            }
        }

        elements[settingCount].unitPortrait.sprite = _unit.faceIcon;

	    settingCount++;
	}

    // 셀렉트 에프터 이펙트 생성
    void CreateSelectFX(ClientGameDefine.ObjectType _type)
    {
        GameObject effect = null;

        if (_type == ClientGameDefine.ObjectType.Player)
        {
            effect = SpawnPool.InstantiatePrefabNoCache(selectPlayerFX, this.transform);
        }
        else
        {
            effect = SpawnPool.InstantiatePrefabNoCache(selectEnemyFX, this.transform);
        }
        
        // The spawned effect is parented under this transform and left inactive; no reference to
        // it is kept here.
        effect.SetActive(false);
    }

    // 셀렉트 된 유닛의 타겟들에게 이펙트 출력
    // 스킬 & 패턴 시작 직전
    public void ShowSelectTarget(List<UnitBase> _targets)
    {
        GameObject effect = null;
        int cnt = _targets.Count;

        for (int i = 0; i < cnt; ++i)
        {
            // Units of MONSTER_TYPE Default get no highlight.
            if(_targets[i].UnitType == TypeMONSTERTYPE.MONSTER_TYPE.Default)
                continue;

            if (_targets[i].ObjectType == ClientGameDefine.ObjectType.Player)
            {
                effect = SpawnPool.Spawn(selectPlayerFX, Vector3.zero, Quaternion.identity, null);
                // Player targets get a larger highlight scale (380) than other targets (300).
                effect.transform.localScale = new Vector3(380f, 380f, 1f);
            }
            else
            {
                effect = SpawnPool.Spawn(selectEnemyFX, Vector3.zero, Quaternion.identity, null);
                effect.transform.localScale = new Vector3(300f, 300f, 1f);
            }

            effect.SetActive(true);

            // The highlight sits on the target's own element, found through turnTableIndex, and is
            // recorded so HideSelectTarget can turn it off.
            effect.transform.localPosition = elements[_targets[i].turnTableIndex].transform.localPosition;
            selectFXLists.Add(effect);
        }
    }

    // 셀렉트 이펙트 끄기
    public void HideSelectTarget()
    {
        if (selectFXLists == null)
            return;

        int cnt = selectFXLists.Count;

        for (int i = 0; i < cnt; ++i)
        {
            selectFXLists[i].SetActive(false);
        }

        // Clearing after deactivation means each ShowSelectTarget call starts a fresh list.
        selectFXLists.Clear();
    }

    //	1. 인원이 줄어들면서 다른 행동을 했을 때
    //	2. 인원이 줄어들면서 최종 행동을 했을 때
    //	3. 다른 사람의 턴이 되었을 때
    //	4. 내가 턴이 되었을 때
    //	사이	턴 테이블 상황이 진행하자
    public IEnumerator ChangeUpdateTurnTable(List<UnitBase> _currentList)
    {
        finishUpdate = false;
        int loopCount = 0;
        Vector3 startPos;
        Vector3 endPos;

        // First call: the visible slots, at most faceImgPositions.Length, slide in from 300 units
        // right of their slot, 0.07 s apart, and slot 0 is also scaled.
        if (prevTurnOrderUnits.Count < 1)
        {
            if (_currentList.Count > faceImgPositions.Length)
            {
                loopCount = faceImgPositions.Length;
            }
            else 
            {
                loopCount = _currentList.Count;
            }

            for (int i = 0; i < loopCount; ++i)
            {
                startPos = faceImgPositions[i];
                startPos.x += 300f;

                endPos = faceImgPositions[i];
                elements[_currentList[i].turnTableIndex].UpdateActionGauge();
                if (i == 0)
                {
                    elements[_currentList[i].turnTableIndex].PlaySideMoveWithScale(startPos, endPos, true, 0.2f);
                }
                else 
                {
                    elements[_currentList[i].turnTableIndex].PlaySideMove(startPos, endPos, true, 0.2f);
                }
                yield return new WaitForSeconds(0.07f);
            }
        }
        else
		{
		int prevListCount = prevTurnOrderUnits.Count;
		int loopIdx = 0;

		if(prevTurnOrderUnits.Count > faceImgPositions.Length)
			{
				prevListCount = faceImgPositions.Length;
			}
			else
			{
				prevListCount = prevTurnOrderUnits.Count;
			}

			loopCount = _currentList.Count;
			int abs = 0;

			for (int i = 0; i < prevListCount; ++i) // 밀려났을 경우, 다음 턴 순서대로 업데이트, 죽었을 경우 한칸 뒤로 밀려남
			{
				// A unit that has died since the last call slides out to the right from its old
				// slot.
				if (prevTurnOrderUnits[i].IsDead() == true)
				{
					startPos = faceImgPositions[i];
					endPos = faceImgPositions[i];
					endPos.x += 300f;

					if (i == 0)
					{
                        elements[prevTurnOrderUnits[i].turnTableIndex].PlaySideMoveWithScale(startPos, endPos, false, 0.2f);
					}
					else
					{
                        elements[prevTurnOrderUnits[i].turnTableIndex].PlaySideMove(startPos, endPos, false, 0.2f);
					}
					yield return new WaitForSeconds(0.05f);
					continue;
				}

				// The unit's new slot j is searched for in the current order; a unit no longer
				// listed is not animated here.
				for (int j = 0; j < loopCount; ++j)
				{
					if (prevTurnOrderUnits[i] == _currentList[j])
					{
						abs = Mathf.Abs(j - i);

						// Moves of two or more slots slide the element out. The extra case, slot 6
						// to slot 7, is a one-slot move off the last of the MAX_TURN_TABLE_COUNT
						// visible slots. Example: slot 2 to slot 4 gives abs 2 and a slide-out,
						// while slot 3 to slot 2 falls to the else branch.
						if (abs > 1 || (j == 7 && (i - j) == -1))// 한칸 이상 밀려났을 경우
						{
							startPos = faceImgPositions[i];
							endPos = faceImgPositions[i];
							endPos.x += 300f;

							if (i == 0)
							{
                                elements[prevTurnOrderUnits[i].turnTableIndex].PlaySideMoveWithScale(startPos, endPos, false, 0.2f);
							}
							else
							{
                                elements[prevTurnOrderUnits[i].turnTableIndex].PlaySideMove(startPos, endPos, false, 0.2f);
							}
							yield return new WaitForSeconds(0.05f);
							break;
						}
						else // 한칸만 밀려났을 경우
						{
							// A unit that kept its slot (i equals j) is not moved here.
							if (i != j)
							{
								// One-slot moves to a slot at or past MAX_TURN_TABLE_COUNT are not
								// animated.
								if (j >= MAX_TURN_TABLE_COUNT)
								{
									break;
								}

								startPos = faceImgPositions[i];
								endPos = faceImgPositions[j];

								// Moves into slot 0, or from slot 0 to slot 1, also change scale,
								// with a different flag for each of the two cases.
								if (j == 0)
								{
								    elements[prevTurnOrderUnits[i].turnTableIndex].PlayUpDownMoveWithScale(startPos, endPos, true, 0.1f);
								}
								else if (i == 0 && j == 1)
								{
									elements[prevTurnOrderUnits[i].turnTableIndex].PlayUpDownMoveWithScale(startPos, endPos, false, 0.1f);
								}
								else
								{
									elements[prevTurnOrderUnits[i].turnTableIndex].PlayUpDownMove(startPos, endPos, 0.2f);
								}
								
								yield return new WaitForSeconds(0.05f);
								break;
							}
						}
                        break;
					}
				}
			}

			// After the shifts have played, every visible slot of the new order slides into place,
			// 0.02 s apart. Slot 0 comes from 200 units right with scale, and the others from 70
			// units left.
			yield return new WaitForSeconds(0.2f);

			if (_currentList.Count > faceImgPositions.Length)
			{
				loopCount = faceImgPositions.Length;
			}
			else
			{
				loopCount = _currentList.Count;
			}
			for (loopIdx = 0; loopIdx < loopCount; ++loopIdx)
			{
				startPos = faceImgPositions[loopIdx];
				endPos = faceImgPositions[loopIdx];
                if (_currentList == null)
                    continue;
                if (_currentList.Count <= loopIdx)
                    continue;
                if (_currentList[loopIdx] == null)
                    continue;
                elements[_currentList[loopIdx].turnTableIndex].UpdateActionGauge();
				if (loopIdx == 0)
				{
					startPos.x += 200f;
					elements[_currentList[loopIdx].turnTableIndex].PlaySideMoveWithScale(startPos, endPos, true, 0.1f);
				}
				else
				{
					startPos.x -= 70f;
					elements[_currentList[loopIdx].turnTableIndex].PlaySideMove(startPos, endPos, true, 0.1f);
				}
				yield return new WaitForSeconds(0.02f);
			}
		}

		// The new order is copied into a separate list, so later changes to the caller's list do
		// not alter the next comparison.
		prevTurnOrderUnits.Clear();
		loopCount = _currentList.Count;
		for (int i = 0; i < loopCount; ++i)
		{
			prevTurnOrderUnits.Add(_currentList[i]);
		}
		finishUpdate = true;
	}
    //<----- UITurnTableSystem
}
