/*
 * Swaps this Text's font for Main.fontLocalized in Awake, whenever that font is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGUIChangeLanguage : MonoBehaviour
{
    private Text text;

    void Awake()
    {
        text = transform.GetComponent<Text>();
        if (Main.fontLocalized)
        {
            text.font = Main.fontLocalized;
        }
    }
}
