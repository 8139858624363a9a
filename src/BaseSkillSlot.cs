/*
 * Base for a skill icon slot, with virtual hooks that subclasses fill in. OnEnable starts the
 * SetSkillIcon coroutine only when CheckIconTexture returns true, and the base version returns
 * false, so the base class loads nothing. InstancIcon is a load callback that puts the texture on
 * the icon. The size helpers scale the slot to a target size, and selected_ marks the selection.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BaseSkillSlot : MonoBehaviour
{
	public UIButton button_;		// 클릭시 사용 하기

	public UITexture skillIcon_;	// 스킬 아이콘

	public GameObject selected_;	// 선택됨을 표시 

	// 멤버 변수 --------------------------------------------------
	protected int uniqueID_;		// 스킬 db 인덱스

	protected int skillIndex_;		// 테이블 인덱스

	protected TypeATTRIBUTE.ATTRIBUTE attributeType;

	protected Boolean iconUpdate_;	// 이미지 생성 유무

	public int UniqueID
	{
		get { return uniqueID_; }
	}

	public int SkillIndex
	{
		get { return skillIndex_; }
	}

	public Boolean IsChecked
	{
		// Checked state is simply whether the selection marker object is active.
		get { return selected_.activeSelf; }
	}

	//-------------------------------------------------------------
	//유니티 함수
	//-------------------------------------------------------------
	public virtual void Initialize()
	{
		if (skillIcon_ != null)
		{
			skillIcon_.gameObject.SetActive(false);
		}

		if (selected_ != null)
		{
			selected_.gameObject.SetActive(false);
		}
	}

	protected virtual Boolean CheckIconTexture()
	{
		return false;
	}

	protected virtual IEnumerator SetSkillIcon(ABFunctionUITexture func = null)
	{
		yield return null;
	}

	public virtual void GetSkillIcon()
	{

	}

	public void  OnEnable()
	{
		if (CheckIconTexture())
		{
			// Clears the icon-built flag before the coroutine rebuilds the icon.
			iconUpdate_ = false;

			StartCoroutine(SetSkillIcon());
		}
	}
	//-------------------------------------------------------------
	//데이타 베이스 및 리소스 관리
	//-------------------------------------------------------------
	public Boolean InstancIcon(UnityEngine.Object obj, string abName)
	{
		if (obj == null)
		{
			return false;
		}

		// This is an explicit cast, so an object that is not a Texture2D throws
		// InvalidCastException.
		skillIcon_.mainTexture = (Texture2D)obj;

		return true;
	}



	public void GetSize(ref float _width, ref float _height)
	{
		UIWidget widget = gameObject.GetComponent<UIWidget>();

		// With no UIWidget, the ref values are left unchanged.
		if (widget == null)
			return;

		_width = widget.localSize.x;
		_height = widget.localSize.y;
	}

	public void SetScaleBySize(float _width, float _height)
	{
		float w = 0;
		float h = 0;

		GetSize(ref w, ref h);

		// For example, a 100x50 widget asked for 200x100 gets a scale of (2, 2, 1).
		float xRatio = _width / w;
		float yRatio = _height / h;

		Vector3 scale = new Vector3(xRatio, yRatio, 1);

		gameObject.transform.localScale = scale;
	}

	//-------------------------------------------------------------
	// 구조
	//-------------------------------------------------------------
	public enum SkillCheckType : int
	{
		Default = 0,
		Max
	}

	public void SetChecked(bool enable, SkillCheckType checkType = SkillCheckType.Default)
	{
		if (selected_ == null)
			return;

		selected_.SetActive(enable);
	}


}
