/*
 * A lobby popup whose pointer sprite is moved onto one of the marker transforms in directionalPos,
 * indexed by the direction enum value.
 */
using UnityEngine;

public class LobbyDirectnalPopup : LobbyPopup 
{
	public UISprite directionalSprite_;
	public Transform[] directionalPos = new Transform[4]; 
	protected DirectionalEnumType.DirectnalPosition currentDirection_;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public void ChangeDirectionalSprite(DirectionalEnumType.DirectnalPosition type)
	{
		if(directionalPos.Length == 0)
			return;

		if(directionalPos[(int)type] == null)
			return;


		// Local position and rotation are copied, so markers are read in the sprite's parent
		// space.
		directionalSprite_.gameObject.transform.localPosition = directionalPos[(int)type].localPosition;
		directionalSprite_.gameObject.transform.localRotation = directionalPos[(int)type].localRotation;
		currentDirection_ = type;
	}
}
