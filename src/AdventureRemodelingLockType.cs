//! 모험섬 대장간에서 제작 슬롯 (+,+^2 ,,,) 에 대한 상태
public class AdventureRemodelingLockType
{
	public enum FLAG
	{
		UNLOCK	= 0,	// 아무런 템에도 사용되지 않은 상태
		LOCK	= 1,	// 리로드 아이템에 잠김
        /// <summary>
        /// Implicitly 2, one past LOCK.
        /// </summary>
        MAX
	}
}
