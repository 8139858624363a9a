/////////////////////////////////////////////////////////////
//! TDB System Flag
/////////////////////////////////////////////////////////////
public class TDBSystemFlag
{
	/////////////////////////////////////////////////////////////
	//                          Enum Type
	/////////////////////////////////////////////////////////////

	///////////////////////////////////////////////////////////
	///////////////////      EnumType      ////////////////////
	///////////////////////////////////////////////////////////
	public enum TDB_SYSTEM_FLAG
	{
		// 정상.
		TDB_OK = 0,

		// 지정된 TDB 타입을 찾을 수 없다.
		CANNOT_FIND_TDB_TYPE,

		// TDB 파일 이름이 정의되지 않았다.
		TDB_FILE_NAME_NULL,

		// 찾으려는 타입의 TDB 파일 이름을 찾을 수 없다.
		CANNOT_FIND_TDB_FILE_NAME_BY_TYPE,

		// 매니저가 NULL 이다.
		TDBMANAGER_NULL,

		// 지정된 테이블이 NULL 이다.
		TDB_TABLE_NULL,

		// 테이블 인덱스가 비정상적일때 리턴
		CANNOT_FIND_TDB_TABLE_INDEX,

		// ID 검색 방식에서 ID 가 중복된다.
		DUPLICATION_UNIQUE,

		// 지정 레코드 인덱스를 찾을 수 없다.
		RECORD_INDEX_OVER,

		// UID % MAX_TABLE_RECORD 값이 리스트 인덱스와 맞지 않는 것,
		// 즉, 데이터 무결성이 지켜지지 않는 것은 서버에서 매우 위험하다.
		CANNOT_FIND_RECORD_UID,

		// 타입 캐스팅을 위한 읽어오려는 타입과 실제 데이터 타입이 일치하지
		// 않는다.
		TDB_DATA_TYPE_ERROR,

		// 지정 필드 인덱스를 찾을 수 없다.
		FIELD_INDEX_OVER,

		// 지정 데이터 인덱스를 찾을 수 없다.
		DATA_INDEX_OVER,

		// 파일 로드 실패
		FILE_LOAD_FAIL,

		// 파일 저장 실패
		FILE_SAVE_FAIL,

		// 레코드 개수가 0 이다.
		FILE_SAVE_FAIL_RECORD_ZERO,
	}
}
