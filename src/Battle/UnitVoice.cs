using UnityEngine;

/// <summary>
/// The voice clips of a unit, one list per VoiceType, set on the unit prefab. UnitBase.PlayVoice
/// plays them through the sound manager's voice channel.
/// </summary>
public class UnitVoice : MonoBehaviour
{
	public AudioClip[] attackVoice;
	public AudioClip[] skill1Voice;
	public AudioClip[] skill2Voice;
	public AudioClip[] damageVoice;
	public AudioClip[] dieVoice;
	public AudioClip[] etcVoice;

	/// <summary>
	/// Plays clip _voiceIndex of the type's list. An index outside the list or an empty slot plays
	/// nothing.
	/// </summary>
	public void Play(VoiceType _type, int _voiceIndex)
	{
		AudioClip[] clips = GetVoices(_type);
		if (clips == null || _voiceIndex < 0 || _voiceIndex >= clips.Length)
		{
			return;
		}

		if (clips[_voiceIndex] == null)
		{
			return;
		}

		SoundManager.Instance.PlayOneShot(clips[_voiceIndex], SoundManager.SoundType.Voice);
	}

	private AudioClip[] GetVoices(VoiceType _type)
	{
		switch (_type)
		{
			case VoiceType.Attack_1:	return attackVoice;
			case VoiceType.Skill_1:		return skill1Voice;
			case VoiceType.Skill_2:		return skill2Voice;
			case VoiceType.Damage:		return damageVoice;
			case VoiceType.Die:			return dieVoice;
			case VoiceType.Etc:			return etcVoice;
		}
		return null;
	}
}
