/*
 * A lobby popup subclass whose Start and Update do nothing.
 */
using UnityEngine;

public class SubSkillInfoPopup : LobbyPopup
{
    void Start()
    {

    }

    void Update()
    {

    }
}
