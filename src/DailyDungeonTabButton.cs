/*
 * Empty MonoBehaviour; its explicit constructor adds no behaviour.
 */
using UnityEngine;

public class DailyDungeonTabButton : MonoBehaviour
{
    public DailyDungeonTabButton()
    {
    }            
}
