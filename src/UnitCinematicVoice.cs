/*
 * Holds per-type voice clips for cinematic units and plays them one-shot on the Voice channel:
 * indexed clips for attack and the two skill sets, plus one hit clip per set.
 */
using UnityEngine;

public class UnitCinematicVoice : UnitVoice
{
	public AudioClip[] attack;
	public AudioClip attackHit;

	public AudioClip[] skill1;
	public AudioClip skill1Hit;

	public AudioClip[] skill2;
	public AudioClip skill2Hit;


	public void PlayAttackVoice(VoiceType _type, int _index)
	{
		// Any type besides Attack_1, Skill_1 and Skill_2 is ignored.
		if (_type != VoiceType.Attack_1 && _type != VoiceType.Skill_1 && _type != VoiceType.Skill_2)
		{
			return;
		}

		// An index past the end of the chosen array, or an empty slot, plays nothing; for example
		// index 2 with a two-clip attack array is skipped.
		if (_type == VoiceType.Attack_1 && _index < attack.Length)
		{
			if (attack[_index] == null)
			{
				return;
			}

			SoundManager.Instance.PlayOneShot(attack[_index], SoundManager.SoundType.Voice);
		}
		else if (_type == VoiceType.Skill_1 && _index < skill1.Length)
		{
			if (skill1[_index] == null)
			{
				return;
			}

			SoundManager.Instance.PlayOneShot(skill1[_index], SoundManager.SoundType.Voice);
		}
		else if (_type == VoiceType.Skill_2 && _index < skill2.Length)
		{
			if (skill2[_index] == null)
			{
				return;
			}

			SoundManager.Instance.PlayOneShot(skill2[_index], SoundManager.SoundType.Voice);
		}
	}

	
	public void PlaySkillHitSound(VoiceType _type)
	{
		if (_type != VoiceType.Attack_1 && _type != VoiceType.Skill_1 && _type != VoiceType.Skill_2)
		{
			return;
		}

		// Plays the single hit clip of the chosen set when one is assigned.
		if (_type == VoiceType.Attack_1 && attackHit != null)
		{
			SoundManager.Instance.PlayOneShot(attackHit, SoundManager.SoundType.Voice);
		}
		else if (_type == VoiceType.Skill_1 && skill1Hit != null)
		{
			SoundManager.Instance.PlayOneShot(skill1Hit, SoundManager.SoundType.Voice);
		}
		else if (_type == VoiceType.Skill_2 && skill2Hit != null)
		{
			SoundManager.Instance.PlayOneShot(skill2Hit, SoundManager.SoundType.Voice);
		}
	}
}
