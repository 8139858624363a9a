/*
 * Start runs as a coroutine when the popup first starts. It hides the raid win popup if present,
 * shows the background that hides the battle, spawns the failure effect under it, and after two
 * seconds shows the battle menu buttons if BattleUI still exists.
 */
using UnityEngine;
using System.Collections;

public class UIPopupBattleLose : MonoBehaviour 
{
    public GameObject failedFX;

    private IEnumerator Start()
    {
        if (BattleUI.Instance.raidWinPopup)
        {
            BattleUI.Instance.raidWinPopup.gameObject.SetActive(false);
        }

        BattleUI.Instance.bg_HideBattlePanel.SetActive(true);

        GameObject fx = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(this.failedFX, SafeInstantiater.InstantiateType.Effect) as GameObject;
        fx.transform.SetParent(BattleUI.Instance.bg_HideBattlePanel.transform);
        fx.transform.localPosition = new Vector3(0, 0, 0);
        fx.transform.localScale = new Vector3(170, 170, 170);

        // WaitForSeconds uses scaled time, so game speed changes this delay.
        yield return new WaitForSeconds(2f);
        if (BattleUI.Instance)
            BattleUI.Instance.menuButtonsGroup.gameObject.SetActive(true);
    }



}
