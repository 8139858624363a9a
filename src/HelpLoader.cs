/*
 * During Awake, sets the referenced HelpPopupManager as the static instance by calling Yeah.
 */
using UnityEngine;

public class HelpLoader : MonoBehaviour {

    public HelpPopupManager h_Instance;

    void Awake()
    {
        h_Instance.Yeah();
    }
}
