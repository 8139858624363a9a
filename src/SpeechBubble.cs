/*
 * Holds a speech bubble's name and text labels and two offsets.
 */
using UnityEngine;


public class SpeechBubble : MonoBehaviour
{
	public UILabel nameLabel;

	public UILabel speechLabel;

	public float heightOffsetX_;

	public float heightOffsetY_;
}
