/*
 * Holds the labels, sliders and end marker for a download progress screen, with no logic of its
 * own.
 */
using UnityEngine;

public class DownlodingProgress : MonoBehaviour
{
	public UILabel downloadingDescLabel;

	public UILabel fileCountLabel;

	public UISlider fileProgress;

	public UISlider totalProgress;

	public GameObject downloadingEndLabel;
}
