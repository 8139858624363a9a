/*
 * Shows a skill detail popup for one hero skill at a given local position. It starts an
 * asynchronous icon load from an asset bundle, whose loader later calls GetUnitFaceImage with the
 * texture. It also fills the name, cooldown, level and tooltip from the skill table and switches
 * the active or passive marker. The popup hides itself on any key press in Update or on a
 * background click.
 */
using UnityEngine;
using UnityEngine.UI;
using TypeATTRIBUTE;

public class ChatHeroSkillInfoPopupManager : MonoBehaviour {

	//누른후 뜨는 UI

	//내부 Text 구조
	public Text _skillLevel;
	public Text _skillName;
	public Text _skillDesc;
	public Text _skillCoolTurn;
		
	public Image _SkillSprite;
		
	public GameObject _skillActiveSprite;
		
	public GameObject _skillPassiveSprite;


	public void Display(Vector3 _displayPosition, int Skill_UID, ATTRIBUTE _attribute)
	{
		gameObject.SetActive(true);
		gameObject.transform.localPosition = _displayPosition;

		string skillFaceBundleName = ClientGameDefine.GetHeroSkillBundleName(Skill_UID,_attribute);
		string skillFaceName = ClientGameDefine.GetHeroSkillIconName(Skill_UID,_attribute);
		// The coroutine runs on this MonoBehaviour, so it is started only after SetActive(true),
		// because Unity cannot start a coroutine on an inactive object.
		StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine (skillFaceBundleName,skillFaceName, GetUnitFaceImage,SafeInstantiater.InstantiateType.UI,false,ABLoadingType.None));


		_skillName.text = ClientTableDataBaseDefine.Skill.GetStringColumn((uint)Skill_UID, _attribute, TypeSKILL.SKILL.NAME);
		_skillCoolTurn.text = ClientTableDataBaseDefine.Skill.GetIntColumn((uint)Skill_UID, _attribute, TypeSKILL.SKILL.COOLTURN) + string.Empty;


		//초기 레벨 1로 셋팅해줌
		_skillLevel.text = "1" + "/" + ClientGameDefine.GetSkillMaxLevel(ClientGameDefine.GetSkillType(Skill_UID));
		_skillDesc.text = ClientGameDefine.GenerateSkillTooltip(Skill_UID, 1, _attribute,false);

		//액티브 인지 패시브인지를 보여줄 UI
		if(ClientTableDataBaseDefine.Skill.GetIntColumn((uint)Skill_UID, _attribute, TypeSKILL.SKILL.TYPE)==1)
		{
			_skillActiveSprite.SetActive(true);
			_skillPassiveSprite.SetActive(false);
		}
		else
		{
			_skillActiveSprite.SetActive(false);
			_skillPassiveSprite.SetActive(true);
		}

	}

	private bool GetUnitFaceImage(Object obj, string abName = "")
	{

		Texture2D tex = (Texture2D)obj;
		// The whole texture becomes one centered-pivot sprite, and overrideSprite shows it without
		// replacing the Image's assigned sprite.
		_SkillSprite.overrideSprite = Sprite.Create ((Texture2D)obj,new Rect(0,0,tex.width,tex.height),new Vector2(.5f,.5f) );

		return true;
	}
	//아무 입력 넣을시 다시 보이지 않게 비활성화해줍니다.
	private void Update()
	{
		if(Input.anyKeyDown)
		{
			gameObject.SetActive(false);
		}
	}

	public void OnClickBackground()
	{
		gameObject.SetActive(false);
	}
}
