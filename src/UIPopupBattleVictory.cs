/*
 * Plays the victory result sequence as coroutines. The caller sets clearAchiveCount,
 * battleRewardItemCount and isAccountLevelUp before starting OnResultWindowAnimation, which shows
 * the background and ray effect, reveals the stars, animates each earned star with a burst, and
 * then opens either the account level-up window or the box animation. Closing the level-up window
 * starts the box animation. Clicking the box disables it and runs the reward coroutine, which
 * hides the result views, opens the box, reveals the reward items one at a time and then shows the
 * menu buttons; Adventure battles also show the quest complete popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static ClientGameDefine;

public class UIPopupBattleVictory : MonoBehaviour
{
    public GameObject		bG_HideBattlePanel;

    public GameObject       bg;
    public UIPopupResultInfoWindow infoWindow;

	public Button			boxButton;
	public Animation		treasureBoxAnim;

    public UIAccountLVUpWindow accountLVUpWindow;


	public GameObject		fxBattleResultRay;
	/// <summary>
	/// The parent of element 1 also hosts the ray effect.
	/// </summary>
	public GameObject[] 	clearStars = new GameObject[3];
	public GameObject		fxBattleResultStar;
	
    public GameObject fxGlow_TreasureBox;


	public BattleRewardItemIcon[]	items = new BattleRewardItemIcon[10];
	
	/// <summary>
	/// Must not exceed clearStars.Length, because the star loop indexes clearStars by it; only the
	/// first three get a named animation.
	/// </summary>
	public int				clearAchiveCount{ get; set; }
	public int				battleRewardItemCount { get; set; }

    public bool isAccountLevelUp { get; set; }
	
	public float			delay = 0.1f;
	
	public IEnumerator OnResultWindowAnimation()
	{
		bG_HideBattlePanel.SetActive(true);

		bg.SetActive(true);
			
		// The field is overwritten with the spawned instance.
		fxBattleResultRay = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(this.fxBattleResultRay, SafeInstantiater.InstantiateType.Effect) as GameObject;
		fxBattleResultRay.transform.SetParent(clearStars[1].transform.parent);
		fxBattleResultRay.transform.localPosition		= Vector3.zero;
		fxBattleResultRay.transform.localScale			= Vector3.one;
		
		yield return new WaitForSeconds(1);
		
		// All stars are activated, but only the first clearAchiveCount play an animation and get a
		// burst.
		for(int j = 0; j < clearStars.Length; ++j)
		{
			clearStars[j].SetActive(true);
		}

		for(int j = 0; j < clearAchiveCount; ++j)
		{
			if(j == 0)
			{
				clearStars[j].GetComponent<Animation>().Play("AnimStar1");
			}
			else if(j == 1)
			{
				clearStars[j].GetComponent<Animation>().Play("AnimStar2");
			}
			else if(j == 2)
			{
				clearStars[j].GetComponent<Animation>().Play("AnimStar3");
			}
				
			fxBattleResultStar = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(this.fxBattleResultStar, SafeInstantiater.InstantiateType.Effect) as GameObject;
			fxBattleResultStar.transform.SetParent(clearStars[j].transform);
			fxBattleResultStar.transform.localPosition		= Vector3.zero;
			fxBattleResultStar.transform.localScale			= Vector3.one;
            // Each burst is destroyed after 1.2 seconds while the next star starts after delay
            // seconds, so bursts overlap.
            Destroy(fxBattleResultStar, 1.2f);
			yield return new WaitForSeconds(delay);
		}
		
		yield return new WaitForSeconds(1);

        // Exactly one of the two branches continues the sequence; the level-up path waits for
        // CloseAccountLevelUpWindow.
        if(isAccountLevelUp)
        {
            accountLVUpWindow.gameObject.SetActive(true);
        }
        else
        {
            StartCoroutine(OnBoxAnimation());
        }
	}

    public void CloseAccountLevelUpWindow()
    {
        accountLVUpWindow.gameObject.SetActive(false);

        StartCoroutine(OnBoxAnimation());
    }

	private IEnumerator OnBoxAnimation()
	{
		boxButton.GetComponent<Animation>().Play("BoxAnim");
			
		treasureBoxAnim.Play("start");
		yield return new WaitForSeconds(0.5f);
		// The start clip gets half a second before the idle loop replaces it.
		treasureBoxAnim.Play("loop");
	}
		
	public void OnClickBox()
	{
		// Disabling the button stops repeat clicks from starting a second reward coroutine.
		boxButton.interactable = false;
        StartCoroutine(OnRewardItemsAnimation());

        if (StageManager.BattleType == ClientGameDefine.BattleType.Adventure)
        {
            ISingletonDontDestroy<AdventurerAssociationManager>.Instance.ShowQuestCompletePopup();
        }
	}
		
	public IEnumerator OnRewardItemsAnimation()
	{			
		bg.GetComponent<Animation>().Play("AnimPopupResultBG_Hide");
			
		yield return new WaitForSeconds(0.5f);
			
		bg.SetActive(false);
			
		// The hide clips play on all three stars, earned or not.
		for(int i = 0; i < clearStars.Length; ++i)
		{
			if(i == 0)
			{
				clearStars[i].GetComponent<Animation>().Play("AnimStar1_Hide");
			}
			else if(i == 1)
			{
				clearStars[i].GetComponent<Animation>().Play("AnimStar2_Hide");
			}
			else if(i == 2)
			{
				clearStars[i].GetComponent<Animation>().Play("AnimStar3_Hide");
			}
		}
			
		infoWindow.GetComponent<Animation>().Play("AnimInfoWindow_Hide");

		yield return new WaitForSeconds(0.2f);

        infoWindow.gameObject.SetActive(false);

		boxButton.GetComponent<Animation>().Play("BoxOpen");
			
		Transform[] boxButtonChilds = boxButton.GetComponentsInChildren<Transform>();
			
		for(int i = 0; i < boxButtonChilds.Length; ++i)
		{
			// Moves the whole box hierarchy to the "UI_Effect" layer before it opens.
			boxButtonChilds[i].gameObject.layer = LayerMask.NameToLayer("UI_Effect");
		}
			
		yield return new WaitForSeconds(1);
			
		treasureBoxAnim.Play("open");


        // The glow only appears when there are rewards to show.
        if (battleRewardItemCount > 0)
        {
            fxGlow_TreasureBox = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(this.fxGlow_TreasureBox, SafeInstantiater.InstantiateType.Effect) as GameObject;
            fxGlow_TreasureBox.transform.SetParent(boxButton.transform);
            fxGlow_TreasureBox.transform.localPosition = new Vector3(0, 0, -300);
            fxGlow_TreasureBox.transform.localScale = new Vector3(1, 1, 1);
        }
			
		// Must not exceed items.Length. Example: 3 items appear 0.2 seconds apart, and the menu
		// follows 0.5 seconds after the last wait, 1.1 seconds after the box opens.
		for(int i = 0; i < battleRewardItemCount; ++i)
		{
			items[i].gameObject.SetActive(true);
			yield return new WaitForSeconds(0.2f);
		}
			
		yield return new WaitForSeconds(0.5f);

        if (BattleUI.Instance)
            BattleUI.Instance.menuButtonsGroup.gameObject.SetActive(true);
	}
}
