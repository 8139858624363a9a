//! 마켓 타입
//! marketType
public class MarketType
{
    public enum MARKETTYPE
    {
		/// <summary>
		/// Values start at 1; 0 is not a market.
		/// </summary>
		GOOGLE							=	1,		///< 구글   
		NSTORE							=	2,		///< 네이버
		TSTORE							=	3,		///< 케이티
		APPLE							=	4,		///< 애플
		UNKWON							=	5,		///< 미정
    };
}
