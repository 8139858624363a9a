/*
 * A quest group tab that stores its group ID and switches its frame sprite, colors and name
 * outline between the selected and unselected looks.
 */
using UnityEngine;

public class AdventureQuestGroup : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel countLabel;
	public UIButton eventButton;
	public UISprite bgSprite;

	/// <summary>
	/// The default of 1 matches the group that AdventurerRequestPage selects on enable.
	/// </summary>
	private int groupID = 1;
	public int GroupID { get { return groupID; } set { groupID = value; } }

	public void SetSelect(bool _select)
	{
		if (_select)
		{
			bgSprite.spriteName = "Lobby_default_frame_effect";
			bgSprite.color = Color.white;
			countLabel.color = Color.white;
			nameLabel.color = ClientGameDefine.highlightLabel;
			nameLabel.effectColor = ClientGameDefine.highlightOutlineLabel;
			nameLabel.effectStyle = UILabel.Effect.Outline;
		}
		else
		{
			bgSprite.spriteName = "Lobby_default_frame";
			bgSprite.color = ClientGameDefine.defaultFrame;
			countLabel.color = ClientGameDefine.defaultLabel;
			nameLabel.color = ClientGameDefine.defaultLabel;
			// The unselected look removes the outline effect but leaves effectColor as it was.
			nameLabel.effectStyle = UILabel.Effect.None;
		}
	}

	void Display()
	{
	}
}
