/*
 * Collects the child portrait images of the turn table into an array indexed by each image's
 * GameObject name. It keeps the first slot's starting sprite as the empty sprite, and
 * InitTurnTable puts that sprite back on every slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TurnTableSystem : MonoBehaviour
{
	#region Members
	const string TurnTableAnimName1 = "TTable01_Out";
	const string TurnTableAnimName2 = "TTable02_IN";
	const string TurnTableAnimName3 = "TTable03_IN";
	public TurnTableData[] turns;
	public Sprite emptySprite { get; set; }

	public struct TurnTableData
	{
		public Image portrait;
		public Animation anim;
	}
	#endregion

	#region Functions
	void Start ()
	{
		Image[] images = transform.GetComponentsInChildren<Image>();
		turns = new TurnTableData[images.Length];
		int index = 0;
		for (int i = 0; i < images.Length; i++) {
			// Each child name must parse as an integer from 0 to the image count minus one; any
			// other name throws from Convert or from the array index.
			index = System.Convert.ToInt32 (images [i].gameObject.name);
			turns [index].portrait = images [i];
			turns [index].anim = images [i].GetComponent<Animation> ();
		}

		// Slot 0's sprite at startup becomes the blank used by InitTurnTable.
		if(turns[0].portrait != null)	
			emptySprite = turns [0].portrait.sprite;
	}

	public void InitTurnTable()
	{
		for(int i=0; i<turns.Length; i++){
			if (turns [i].portrait != null) {
				turns [i].portrait.sprite = emptySprite;
			}
		}
	}

	public void ChangeTurnTable(List<UnitBase> turnOrderUnits)
	{
	}
	#endregion
}
