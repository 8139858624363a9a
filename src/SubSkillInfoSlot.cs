/*
 * Shows either the open panel or the locked panel of a sub-skill slot, chosen by isLock each time
 * the slot is enabled.
 */
using UnityEngine;

public class SubSkillInfoSlot : MonoBehaviour
{
    public UILabel skillLabel;
    public UILabel rankLabel;
    public UILabel expPercentLabel;
    
    public UISprite expGaugeSprite;

    public bool isLock;
    public GameObject openState;
    public GameObject lockState;

    void OnEnable()
    {
        Display();
    }

    /// <summary>
    /// Exactly one of the two panels is active afterwards.
    /// </summary>
    void Display()
    {
        if (isLock)
        {
            openState.SetActive(false);
            lockState.SetActive(true);
        }
        else
        {
            openState.SetActive(true);
            lockState.SetActive(false);
        }
    }
}
