/*
 * Swaps this renderer's own material texture through causticTextures on a repeating timer, looping
 * back to the first after the last.
 */
using UnityEngine;

public class WaterCaustic : MonoBehaviour {
	public Texture2D[] causticTextures;
	
	Material waterMat;
	int currIndex;
	/// <summary>
	/// Read only in Start.
	/// </summary>
	public float updateTime = 0.1f;
	
	void Awake(){
		Renderer renderer = GetComponent<Renderer>();
		waterMat = renderer.material;
	}
	
	void Start () {
		InvokeRepeating("UpdateTexture", 0f, updateTime);
	}
	
	void UpdateTexture() {
		waterMat.mainTexture = causticTextures[currIndex];
		currIndex = (currIndex + 1) % (causticTextures.Length);
	}
}
