/*
 * One row of the battle statistics list, showing damage dealt, damage taken and healing as numbers
 * and fill gauges. StartAnimation resets the row, then Update counts a shared value up to
 * maxValue. Each stat stops at its own maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleStatisticsList : MonoBehaviour
{
	public Text listNumber;
	public Image unitFace;

	public Text giveDmgValue;   	// 입힌 피해량
	public Image giveDmgGuage;		// 입힌 피해량 graph
	
	public Text takeDmgValue;  		// 받은 피해량
	public Image takeDmgGuage;		// 받은 피해량 graph

	public Text healValue;   		// 회복량
	public Image healGuage;		// 회복량 graph
	
	public Image rankImg;
	public Image attribute;

	public int maxGiveDmgValue 	{get;set;}
	public int maxTakeDmgValue 	{get;set;}
	public int maxHealValue 	{get;set;}

	private bool startAnimation;
	private float currentValue;
	private float maxValue;
	private float time = 1.0f;


	void Update()
	{
		if(startAnimation)
			UpdateAnimation(Time.deltaTime);
	}

	public void InitUI()
	{
		giveDmgValue.text = "0";
		giveDmgGuage.fillAmount = 0.0f;
		takeDmgValue.text = "0";
		takeDmgGuage.fillAmount = 0.0f;
		healValue.text = "0"; 
		healGuage.fillAmount = 0.0f;
	}

	public void StartAnimation(float _maxValue, float _duration = 1)
	{
		startAnimation = true;
		currentValue = 0.0f;
		maxValue = _maxValue;
		time = _duration;

		InitUI();
	}

	public void UpdateAnimation(float _deltaTime)
	{
		// The step per frame is maxValue times time times deltaTime. With max 500, time 1 and a
		// 0.016 second frame, the count grows by 8.
		float count = (maxValue * time) * _deltaTime;
		
		currentValue += count;
		
		// Clamps the last step to maxValue and stops the animation.
		if(currentValue >= maxValue)
		{
			startAnimation = false;
			currentValue = maxValue;
		}			

		// Below its own maximum, a stat follows the shared count. Once the count reaches it, the
		// stat shows its final value and gauge; for example, 200 of 500 gives 0.4 fill.
		if(maxGiveDmgValue > currentValue)
		{
			giveDmgGuage.fillAmount = currentValue / maxValue;
			giveDmgValue.text = ((int)currentValue).ToString();
		}
		else
		{
			giveDmgGuage.fillAmount = maxGiveDmgValue / maxValue;
			giveDmgValue.text = maxGiveDmgValue.ToString();
		}

		if(maxTakeDmgValue > currentValue)
		{
			takeDmgGuage.fillAmount = currentValue / maxValue;
			takeDmgValue.text = ((int)currentValue).ToString();
		}
		else
		{
			takeDmgGuage.fillAmount = maxTakeDmgValue / maxValue;
			takeDmgValue.text = maxTakeDmgValue.ToString();
		}
		
		if(maxHealValue > currentValue)
		{
			healGuage.fillAmount = currentValue / maxValue;
			healValue.text = ((int)currentValue).ToString();
		}
		else
		{
			healGuage.fillAmount = maxHealValue / maxValue;
			healValue.text = maxHealValue.ToString();
		}
	}
}
