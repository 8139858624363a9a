/*
 * Animates an experience gauge from the old percentage to the new one with iTween, filling to 100
 * first when a level was gained. Each tween step calls UpdateGauge, which sets the slider and a
 * one-decimal percent label.
 */
using UnityEngine;
using System.Collections;

public class LevelUpSlider : MonoBehaviour
{
	public UISlider		heroExpPerAddSlider;
	public UILabel		heroExpPerLabel;

	int addExpLevel = 0;
	float reSetGauge = 0f;
	float gaugeTime = 0f;

	public void SetSlider(float preExp, float newExp, int preLevel, int newLevel, int levelCount)
    {
        StartCoroutine(ExpUpAnimaion(preExp, newExp, preLevel, newLevel, levelCount));
    }

    IEnumerator ExpUpAnimaion(float preExp, float newExp, int preLevel, int newLevel, int levelCount)
    {
		reSetGauge = preExp;
		
		if (levelCount > 0)
        {
			// The duration is one second per 100 percent. From 40 the fill to 100 takes 0.6
			// seconds, and a later climb from 0 to 25 takes 0.25.
			gaugeTime = Mathf.Abs((100f - reSetGauge) * 0.01f);
			
			Hashtable gullGaugeHashTable = new Hashtable();
			
			gullGaugeHashTable.Add("from", reSetGauge);
			gullGaugeHashTable.Add("to", 100);
			gullGaugeHashTable.Add("time", gaugeTime);
			gullGaugeHashTable.Add("easetype", "linear");
			gullGaugeHashTable.Add("onUpdate", "UpdateGauge");
			
			iTween.ValueTo(gameObject, gullGaugeHashTable);
			
			yield return new WaitForSeconds(gaugeTime);
			
			addExpLevel = newLevel;
			
			reSetGauge = 0f;
		}

		gaugeTime = Mathf.Abs((newExp - reSetGauge) * 0.01f);
		
		Hashtable gaugeHashTable = new Hashtable();
		
		gaugeHashTable.Add("from", reSetGauge);
		gaugeHashTable.Add("to", newExp);
		gaugeHashTable.Add("time", gaugeTime);
		gaugeHashTable.Add("easetype", "linear");
		gaugeHashTable.Add("onUpdate", "UpdateGauge");
		
		iTween.ValueTo(gameObject, gaugeHashTable);
		
		yield return new WaitForSeconds(gaugeTime);
    }
	
	/// <summary>
	/// Takes a percent from 0 to 100. The slider gets the value divided by 100, and both values are
	/// clamped, so 125 shows as a full slider and 100.0%.
	/// </summary>
	void UpdateGauge(float _rate)
	{
		float singleGauge = _rate / 100f;
		
		if(heroExpPerAddSlider != null)
		{
			heroExpPerAddSlider.value = Mathf.Clamp(singleGauge, 0f, 1f);
		}
		
		if(heroExpPerLabel)
        {
            heroExpPerLabel.text = Mathf.Clamp(_rate, 0f, 100f).ToString("F1") + "%";
        }
	}
}
