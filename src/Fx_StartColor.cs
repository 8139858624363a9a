/*
 * Tints this object's renderer material once at Start through _TintColor, defaulting to white at
 * about half alpha (128 of 255).
 */
using UnityEngine;

public class Fx_StartColor : MonoBehaviour 
{
	public Color	m_RGBA = new Color32(255,255,255,128);
	
	void Start () 
	{
		if ( GetComponent<Renderer>() != null )
		{
			GetComponent<Renderer>().material.SetColor( "_TintColor", m_RGBA );
		}
	}
}
