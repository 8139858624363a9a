using UnityEngine;

/// <summary>
/// Placeholder with no behaviour.
/// </summary>
public class InviteFriendWindow : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
