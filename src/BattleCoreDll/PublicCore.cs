/*
 * Holds shared static tuning values for the battle core; they are public fields, so any code can
 * change them at run time.
 */
namespace BattleCoreDll
{	
	public class PublicCore
	{
		public PublicCore()
		{
		}
		
		public static int kLimitlessTurn = 10000;
		public static int kMinMovePassHeight = 50;
		public static int kBaseHeightValue = 100;
		/// <summary>
		/// Works out to 0.8.
		/// </summary>
		public static float kClassBonusRate = 1.0f - 0.2f;
		public static float kHeightDamageRate = 0.01f;
		public static float kAttributeStrength = 0.15f;
		public static float kAttributeWeakness = -0.25f;
		public static float kAttributeStrengthCritical = 0.1f;
		public static float kAttributeWeaknessCritical = -0.1f;
		
	}
}
