/*
 * Swaps the materials on book meshes. SetMaterial picks the normal or unique material for one
 * renderer in _skinnedMeshRenderer, chosen by index, and SetMainMaterial applies one choice to
 * every renderer in _skinnedMeshRendererMainBook.
 */
using UnityEngine;

public class BookController : MonoBehaviour {

	public Material _normalMaterial;
	public Material _uniqueMaterial;
	public SkinnedMeshRenderer[] _skinnedMeshRenderer;
	public SkinnedMeshRenderer[] _skinnedMeshRendererMainBook;

	public void SetMaterial(int index, bool isUnique){
		// An index at or past the array length is ignored, so callers may pass more flags than
		// there are renderers. A negative index is not checked.
		if(_skinnedMeshRenderer.Length <= index) return;
		if(isUnique){
			_skinnedMeshRenderer[index].material = _uniqueMaterial;
		}else{
			_skinnedMeshRenderer[index].material = _normalMaterial;
		}
	}

	public void SetMainMaterial(bool isUnique) {
		if(isUnique) {
			for(int i = 0 ; i < _skinnedMeshRendererMainBook.Length ; i++) {
				_skinnedMeshRendererMainBook[i].material = _uniqueMaterial;
			}
		} else {
			for(int i = 0 ; i < _skinnedMeshRendererMainBook.Length ; i++) {
				_skinnedMeshRendererMainBook[i].material = _normalMaterial;
			}
		}
	}
}
