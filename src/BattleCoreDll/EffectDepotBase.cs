/*
 * Abstract base for an effect attached to a unit. It holds the fx skill data, the attacker, a
 * remaining-turn counter, destroy flags, two free float values and a stack count for subclasses.
 * The turn hooks receive the shared EffectContext by ref. StartTurn, EndTurn and UpdateTurn return
 * false once the effect should be removed, and subclasses must supply ClientInit and
 * ClientRelease.
 */
using UnityEngine;

namespace BattleCoreDll
{
	abstract class EffectDepotBase
	{
		public EffectDepotBase( ref HeroData.HeroFxSkillInfo skillData, ref HeroData.HeroInfo attackerInfo )
		{
			_skillInfo = skillData;
			_attackerInfo = attackerInfo;
		}

		public bool IsDestroy()
		{
			return _isDestroy;
		}

		public bool IsStartTurnDestroy()
		{
			return _isStartTurnDestroy;
		}

		/// <summary>
		/// Refuses units of monster type ETC; overrides can add further conditions.
		/// </summary>
		virtual public bool IsAdd(ref EffectContext effectContext)
		{
			if ( effectContext._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_ETC)
			{
				return false;
			}
			return true;
		}

		virtual public void Init(ref EffectContext effectContext)
		{

		}
		virtual public void Release(ref EffectContext effectContext)
		{
		}


		// 턴 시작될때 마다 실행
		// 반환값이 false면 스택은 제거된다.
		virtual public bool StartTurn(ref EffectContext effectContext)
		{
			// A counter of 0 or at or above kLimitlessTurn never counts down. Otherwise each call
			// decrements it: 2 becomes 1 and the effect is kept, then 1 becomes 0 and it is
			// destroyed.
			if (_remainTurn != 0 && _remainTurn < PublicCore.kLimitlessTurn)
			{
				_remainTurn--;
				if (_remainTurn <= 0)
				{
					_isDestroy = true;
				}
			}

			return (_isDestroy == false);
		}
		// 턴 끝나면 실행
		// 반환값이 false면 스택은 제거된다.
		virtual public bool EndTurn(ref EffectContext effectContext)
		{
			if (_remainTurn != 0 && _remainTurn < PublicCore.kLimitlessTurn)
			{
				_remainTurn--;
				if (_remainTurn <= 0)
				{
					_isDestroy = true;
				}
			}

			return (_isDestroy == false);
		}

		virtual public void PostStartTurn(ref EffectContext effectContext)
		{

		}

		virtual public void PreUpdateTurn(ref EffectContext effectContext)
		{

		}

		/// <summary>
		/// Does not decrement. It marks the effect destroyed when the counter is at or below zero,
		/// so an effect still at its initial 0 is removed here.
		/// </summary>
		virtual public bool UpdateTurn(ref EffectContext effectContext)
		{
			if (_remainTurn <= 0)
			{
				_isDestroy = true;
			}
			return (_isDestroy == false);
		}

		virtual public void PostUpdateTurn(ref EffectContext effectContext)
		{
		}

		public int GetRemainTurn()
		{
			return _remainTurn;
		}
		/// <summary>
		/// Also sets the destroy flag: a positive count revives the effect, while 0 or a negative
		/// count marks it destroyed.
		/// </summary>
		public void SetRemainTurn(int remainTurn)
		{
			if (remainTurn > 0)
			{
				_isDestroy = false;
			}
			else
			{
				_isDestroy = true;
			}
			_remainTurn = remainTurn;
		}

        public int GetCustomStack()
		{
			return _customStack;
		}

        /// <summary>
        /// Sets the stack without a context, bypassing any override of SetCustomStack.
        /// </summary>
        public void SetDirectCustomStack(int stack)
		{
			_customStack = stack;
		}

        public virtual void SetCustomStack(ref EffectContext effectContext, int stack)
		{
			_customStack = stack;
		}

		public float GetCustomValue01()
		{
			return _customValue01;
		}

		public void SetCustomValue01(float value)
		{
			_customValue01 = value;
		}

		public float GetCustomValue02()
		{
			return _customValue02;
		}

		public void SetCustomValue02(float value)
		{
			_customValue02 = value;
		}

		public int GetSkillSequenceID()
		{
			return _skillInfo.skillID;
		}

		public HeroData.HeroInfo GetAttackerInfo()
		{
			return _attackerInfo;
		}

		public abstract void ClientInit(ref EffectContext effectContext);
		public abstract void ClientRelease(ref EffectContext effectContext);

		public int GetSkillFxId()
		{
			return _skillInfo.skillFxId;
		}

		protected HeroData.HeroFxSkillInfo _skillInfo = null;
		protected HeroData.HeroInfo _attackerInfo = null;

		protected float _customValue01 = 0;
		protected float _customValue02 = 0;
		protected int _customStack;
		protected int _remainTurn = 0;
		protected bool _isDestroy = false;
		protected bool _isStartTurnDestroy = false;
	}
}
