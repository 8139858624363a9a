/*
 * Plays the battle victory sequence. OnResultWindowAnimation hides everything, spawns the victory
 * effect as battleWinStarBox, activates each earned star with a burst, shows the info window,
 * starts the gauge of every visible hero portrait, and finally shows the touch-to-screen button. A
 * touch in Adventure hides the button and shows the quest complete popup; in other battles it runs
 * the reward sequence, which raises and opens the box, adds a glow when the reward window reports
 * items, and then shows the reward window and the menu buttons.
 */
using System.Collections;
using UnityEngine;
using static ClientGameDefine;

public class UIPopupBattleWin : MonoBehaviour
{
	public GameObject		battleWinStarBox;

    public GameObject fxResult_Star;
    public UIPopupResultInfoWindow infoWindow;

	public GameObject		touchToScreenButton;
	public Animation		treasureBox;
	public Animation		treasureBoxAnim;
	public UIBattleRewardWindow battleRewardWindow;

	public GameObject		fxBattle_Victory;
	public GameObject[] 	clearStars = new GameObject[3];
	
	public GameObject fxGlow_TreasureBox;

	public BattleRewardItemIcon[]	items = new BattleRewardItemIcon[10];
	
	public int				clearAchiveCount{ get; set; }

	public void Show(bool _enable)
	{
		// Also hides the touch button, so the reward sequence can't be triggered again while it
		// runs.
		touchToScreenButton.SetActive(_enable);
		battleWinStarBox.SetActive(_enable);
		infoWindow.gameObject.SetActive(_enable);

        for (int i = 0; i < clearStars.Length; ++i)
		{
			clearStars[i].SetActive(_enable);
		}
	}

	public IEnumerator OnResultWindowAnimation()
	{
		Show(false);

        // From here on, battleWinStarBox refers to the spawned effect, so later Show calls toggle
        // that effect.
        battleWinStarBox = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(fxBattle_Victory, SafeInstantiater.InstantiateType.None) as GameObject;
		battleWinStarBox.transform.SetParent(this.transform);
		battleWinStarBox.transform.localPosition = new Vector3(0, 0, 0);
		battleWinStarBox.transform.localScale = new Vector3(186, 186, 1);

		yield return new WaitForSeconds(0.7f);
		
		// Every branch does the same thing; clearAchiveCount must not exceed clearStars.Length.
		for(int j = 0; j < clearAchiveCount; ++j)
		{
			if(j == 0)
			{
				clearStars[j].SetActive(true);
			}
			else if(j == 1)
			{
				clearStars[j].SetActive(true);
			}
			else if(j == 2)
			{
				clearStars[j].SetActive(true);
			}

            GameObject fx = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(fxResult_Star, SafeInstantiater.InstantiateType.Effect) as GameObject;
            if (fx)
            {
                fx.transform.SetParent(clearStars[j].transform);
                fx.transform.localPosition = Vector3.zero;
                fx.transform.localScale = new Vector3(60, 60, 1);
            }
		}

		yield return new WaitForSeconds(2f);

		infoWindow.gameObject.SetActive(true);

		yield return new WaitForSeconds(1.0f);


		for (int i = 0; i < infoWindow.heroPortrait.Length; ++i)
		{
			// Only portraits whose showGroup is active start their gauge animation.
			if (infoWindow.heroPortrait[i].showGroup.activeSelf)
			{
				infoWindow.heroPortrait[i].animGauge.startAnimation = true;
			}
		}

		yield return new WaitForSeconds(1);
		
		touchToScreenButton.SetActive(true);
	}
		
	public void OnClickTouchToScreen()
	{
        if (StageManager.BattleType == ClientGameDefine.BattleType.Adventure)
        {
            touchToScreenButton.SetActive(false);
            ISingletonDontDestroy<AdventurerAssociationManager>.Instance.ShowQuestCompletePopup();
        }
        else
        {
            // Outside Adventure, the touch button stays visible until OnRewardItemsAnimation calls
            // Show(false).
            StartCoroutine(OnRewardItemsAnimation());
        }
	}
		
	public IEnumerator OnRewardItemsAnimation()
	{			
		Show(false);

		treasureBox.Play("BoxRiseAnim");
		yield return new WaitForSeconds(0.4f);	
		treasureBoxAnim.Play("battlestand");
		yield return new WaitForSeconds(0.5f);
		
		Transform[] boxButtonChilds = treasureBox.gameObject.GetComponentsInChildren<Transform>();
			
		for (int i = 0; i < boxButtonChilds.Length; ++i)
		{
			// Moves the box hierarchy to the "UI_Effect" layer before the "dead" clip plays.
			boxButtonChilds[i].gameObject.layer = LayerMask.NameToLayer("UI_Effect");
		}
			
		treasureBoxAnim.Play("dead");

		if (this.battleRewardWindow.IsCheckRewardItem())
		{
			fxGlow_TreasureBox = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(this.fxGlow_TreasureBox, SafeInstantiater.InstantiateType.Effect) as GameObject;
			fxGlow_TreasureBox.transform.SetParent(treasureBox.transform);
			fxGlow_TreasureBox.transform.localPosition = new Vector3(0, 0, -300);
			fxGlow_TreasureBox.transform.localScale = new Vector3(1, 1, 1);
		}

        yield return new WaitForSeconds(0.2f);
		
        // The reward window appears after a short pause, and the menu buttons follow half a second
        // later.
        this.battleRewardWindow.gameObject.SetActive(true);
			
		yield return new WaitForSeconds(0.5f);

        if (BattleUI.Instance)
            BattleUI.Instance.menuButtonsGroup.gameObject.SetActive(true);
	}
}
