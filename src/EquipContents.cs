/*
 * A MonoBehaviour that exposes a public contents array of GameObjects for setting on the
 * component.
 */
using UnityEngine;

public class EquipContents : MonoBehaviour
{
    public GameObject[] contents;    

    void OnEnable()
    {
    }

	void Start () 
    {
	    
	}

    public void LoadItemData()
    {
    }
    
	void Update () 
    {	
	}    
}
