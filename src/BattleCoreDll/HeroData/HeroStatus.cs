/*
 * Keeps a unit's stats as four parallel 20-slot float arrays indexed by the UNIT_STATUS value:
 * base, flat bonus, percent increase and percent decrease. GetValue combines them into the
 * effective stat. SetValue overwrites the base, while the other setters accumulate into their
 * bonus arrays. AddStateClear drops all bonuses but keeps bases; Clear zeroes everything.
 */
namespace BattleCoreDll.HeroData
{
    public class HeroStatus
    {
		/// <summary>
		/// A status whose int value is outside 0..19 throws IndexOutOfRangeException in every
		/// method.
		/// </summary>
		public float[] baseStatusValue = new float[20];
		public float[] addAmountStatusValue = new float[20];
		public float[] addPerIncStatusValue = new float[20];
		public float[] addPerDecStatusValue = new float[20];
		
		/// <summary>
		/// 에러
		/// </summary>
		public ErrorLog	_errorLog;
		
		public HeroStatus()
		{
        }

        public float GetValue(TypeUNITSTATUS.UNIT_STATUS type)
		{
			// Example: base 100, flat 20, increase 30, decrease 10 gives 120 + 100 × 0.2 = 140;
			// percentages scale only the base, never the flat bonus.
			float addValue = baseStatusValue[(int)type] + addAmountStatusValue[(int)type];
			float perValue = baseStatusValue[(int)type] * ((addPerIncStatusValue[(int)type]-addPerDecStatusValue[(int)type])*0.01f);

			float value = addValue+perValue;
            // A decrease larger than the increase can push the total negative; it is reported as
            // 0.
            if (value < 0)
                return 0;
            else
            	return value;
        }
		
		public void SetValue(TypeUNITSTATUS.UNIT_STATUS type, float value)
        {
			baseStatusValue[(int)type] = value;
        }
		
		public void SetAmountValue(TypeUNITSTATUS.UNIT_STATUS type, float value)
		{
			addAmountStatusValue[(int)type]+= value;
		}
				
		public void SetPerIncValue(TypeUNITSTATUS.UNIT_STATUS type, float value)
		{
			addPerIncStatusValue[(int)type]+= value;
			// The running total is clamped, so +10 then -15 leaves 0, not -5, and a later +15
			// gives 15.
			if (addPerIncStatusValue[(int)type] < 0)
				addPerIncStatusValue[(int)type] = 0;
		}

        public void SetPerDecValue(TypeUNITSTATUS.UNIT_STATUS type, float value)
        {
            addPerDecStatusValue[(int)type]+=value;

            if (addPerDecStatusValue[(int)type] < 0)
            	addPerDecStatusValue[(int)type] = 0;
        }
		
		public void AddStateClear()
		{
			for (int i = 0; i < 20; i++)
			{
				addAmountStatusValue[i] = 0;
				addPerIncStatusValue[i] = 0;
				addPerDecStatusValue[i] = 0;
			}
		}
		
		public void Clear()
		{
			for (int i = 0; i < 20; i++)
			{
				baseStatusValue[i] = 0;
				addAmountStatusValue[i] = 0;
				addPerIncStatusValue[i] = 0;
				addPerDecStatusValue[i] = 0;
			} 
		}
		
    };
}
