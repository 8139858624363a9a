using UnityEngine;

// 유닛 관련 스탯등에 enum 값을 체크하여 색상을 변경하기위한 간단한 컨포넌트..
public class HeroStatEnumType : MonoBehaviour {

	public TypeUNITSTATUS.UNIT_STATUS type_;

}
