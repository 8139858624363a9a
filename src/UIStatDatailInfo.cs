/*
 * Builds twenty stat rows once, one for each consecutive UNIT_STATUS value starting at MAX_HP. On
 * each update it shows only six of them, with values from the given unit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIStatDatailInfo : MonoBehaviour
{
    public GameObject displayStatPrefab;

    List<InfoUnitStatus> infoUnitStatus = new List<InfoUnitStatus>(20);
    bool createElement = false;

    public void CreateElement()
    {
        // The flag makes creation happen once, however often SetStatData calls it.
        if(createElement == false)
        {
            createElement = true;

            GameObject element = null;
            ScrollRect content = transform.GetComponentInChildren<ScrollRect>();

            TypeUNITSTATUS.UNIT_STATUS type = TypeUNITSTATUS.UNIT_STATUS.MAX_HP;

            for(int i = 0; i < 20; ++i)
            {
                element = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(displayStatPrefab, SafeInstantiater.InstantiateType.None) as GameObject;
                element.name = type.ToString();

                // Rows are parented under the ScrollRect content when one is found among the
                // children.
                if(content)
                    element.transform.SetParent(content.content, false);

                var unitStatus = element.GetComponent<InfoUnitStatus>();
                // Post-increment: row 0 gets MAX_HP, row 1 the next enum value, and so on for 20
                // values.
                unitStatus.type = type++;
                unitStatus.Reset();

                infoUnitStatus.Add(unitStatus);
            }
        }
    }

    public void SetStatData(UnitBase _unit)
    {
        CreateElement();

        for(int i = 0; i < infoUnitStatus.Count; ++i)
        {
            // Every row is hidden first; only the six listed types are shown again and given this
            // unit's values.
            infoUnitStatus[i].gameObject.SetActive(false);

            switch(infoUnitStatus[i].type)
            {
                case TypeUNITSTATUS.UNIT_STATUS.MELEE_POWER:
                case TypeUNITSTATUS.UNIT_STATUS.DEFENCE:
                case TypeUNITSTATUS.UNIT_STATUS.MELEE_RESIST:
                case TypeUNITSTATUS.UNIT_STATUS.MAGIC_POWER:
                case TypeUNITSTATUS.UNIT_STATUS.RANGE:
                case TypeUNITSTATUS.UNIT_STATUS.MAGIC_RESIST:
                {
                    infoUnitStatus[i].gameObject.SetActive(true);
                    infoUnitStatus[i].SetValue(_unit);
                }
                break;
            }
        }
    }
}
