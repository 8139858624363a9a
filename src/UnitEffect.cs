/*
 * Serializable effect settings that spawn the prefab through SpawnPool at a unit, a transform or a
 * world point. The unit and transform Play overloads first pick an anchor: a unit link node, the
 * main camera, or the transform. They add linkOffset along the anchor's axes, face the source when
 * one is given, spawn, and set the auto-destruct time from destructFrameCount. They then
 * optionally parent the effect to the anchor and start any projectile or line-renderer component
 * with the source. The Reserve methods put one instance into the pool ahead of use.
 */
using MiniJSON;
using UnityEngine;
using System;
using System.Security.Cryptography.X509Certificates;

[System.Serializable]
public class UnitEffect {

	public GameObject	prefab;
	public ClientGameDefine.SelectTarget	specificTarget;
	public ClientGameDefine.LinkNode		linkNode;
	public Vector3	linkOffset;
	/// <summary>
	/// When true, Play parents the spawned effect to its anchor so it follows it.
	/// </summary>
	public bool		isLink = true;

	[Tooltip("발사 지점에서 도착 지점까지 걸리는 프레임 수")]
	public float	moveFrameCount = 30f;
	[Tooltip("이펙트 생성 후 소멸까지 걸리는 프레임 수(0이면 수동삭제)")]
	public float	destructFrameCount = 30f;
	public AudioClip	audioClip;
	public bool		isTargetDir = false;

	public int	cameraShake = -1;

	public void ReserveCreateUnitEffect(){

		if( null == prefab)
			return;

		//인스턴스 생성후 캐시에 저장시켜놓음
		//작동시키지는 않긴 때문에 부담없이 캐시한다.

		SpawnPool.InstantiatePrefab (prefab, Vector3.zero, Quaternion.identity, 1, null);

	}

	public void ReserveCreateCCEffect(){

		if( null == prefab)
			return;
		
		// GetNextObjectInCache(true) hands out one pooled instance; every transform in its
		// hierarchy gets the layer, then it is deactivated again.
		ObjectCache oc = SpawnPool.InstantiatePrefab (prefab, Vector3.zero, Quaternion.identity, 1, null);
		GameObject newObj = oc.GetNextObjectInCache(true);	//한개 갱신시킨다.
		
		//스킬이펙트들의 레이어역시 YOLayer로 되어있다.
		//Land로 바꿔줌..
		Transform[] trs = newObj.GetComponentsInChildren<Transform>();
		for( int i = 0; i < trs.Length; ++i ){
			trs[i].gameObject.layer = LayerMask.NameToLayer("Land");
		}
		
		newObj.SetActive(false);

	}

	public void RefreshFrameToTime( GameObject _fx )
	{
		if( null == _fx )
			return;

		// Frames become seconds at a fixed 30 per second: 30 gives 1 s, 45 gives 1.5 s, 0 gives 0.
		float timeValue = destructFrameCount / 30f;

		Fx_AutoDestruct	aDestruct = _fx.GetComponent<Fx_AutoDestruct> ();

		//계속 추가시키는 현상이 발생하니 기존컴포넌트에 이벤트 덮어씌우는 식으로 수정함.
		if (null == aDestruct)
			aDestruct = _fx.AddComponent<Fx_AutoDestruct> ();

		aDestruct.destructTime = timeValue;
	}

	/// <summary>
	/// Returns the spawned transform, or null when prefab or target is missing or the camera anchor
	/// is asked for without a main camera.
	/// </summary>
	public Transform Play(UnitBase _target, bool isPlaySound, UnitBase _attacker = null, bool isRotationXZ = true) {

		if( null == prefab)
			return null;

		if( null == _target)
			return null;

		if( isPlaySound && null != audioClip ){
			if(	null!=_target.GetComponent<AudioSource>() ){
				ISingletonWithPrefab<SoundManager>.Instance.PlayOneShot(audioClip, SoundManager.SoundType.Effect);
			}
		}

		// This rewrites the serialized field, so None stays Link_Bottom for later calls too.
		if(linkNode == ClientGameDefine.LinkNode.None)
			linkNode = ClientGameDefine.LinkNode.Link_Bottom;

		Transform	trLinkNode = null;
		if (linkNode == ClientGameDefine.LinkNode.Link_CurrentCamera) {
			if( null == Camera.main )
				return null;

			trLinkNode = Camera.main.transform;
		} else {
			trLinkNode	= _target.GetLinkNode (linkNode);
		}

		// A unit without the requested node anchors at its own transform.
		if( null == trLinkNode )
			trLinkNode	= _target.Trans;

		Quaternion desiredAttackRotation = prefab.transform.rotation;
		// With an attacker, the effect faces from the target toward the attacker's Link_Attack
		// node, on top of the prefab's rotation. isRotationXZ drops the height difference so the
		// facing stays level, and a camera anchor instead faces from camera to target. Without an
		// attacker the anchor's rotation is used.
		if( _attacker ){
			Transform	_srcLinkNode = _attacker.GetLinkNode(ClientGameDefine.LinkNode.Link_Attack);
			Vector3 dir = (_srcLinkNode.position - _target.Trans.position).normalized;
			//회전에 대한 예외처리..
			if( isRotationXZ ){
				dir.y = 0;
			}

			if (linkNode == ClientGameDefine.LinkNode.Link_CurrentCamera) {
				dir = (_target.Trans.position - trLinkNode.position ).normalized;
			}

			desiredAttackRotation = prefab.transform.rotation * Quaternion.LookRotation (dir);

		}else{
			desiredAttackRotation = trLinkNode.rotation;
		}
		
		// Offset follows the target's axes, and scale grows with the target's y scale: prefab
		// scale 1 on a unit scaled 2 gives 2.
		Vector3		offsetVector = CalculateOffset( _target.transform );
		Vector3 newScale = prefab.transform.localScale * _target.transform.localScale.y;

		GameObject	fx = null;
		if( trLinkNode ){
			fx = SpawnPool.Spawn( prefab, trLinkNode.position + offsetVector, desiredAttackRotation );
		}else{
			fx = SpawnPool.Spawn( prefab, _target.transform.position + offsetVector, desiredAttackRotation );
		}

		// Toggling active around the update makes OnEnable handlers on the effect run after
		// destructTime is set.
		fx.SetActive(false);
		RefreshFrameToTime( fx );
		fx.SetActive(true);

		//최적화를 위해 스케일을 한번만 해줌..
		fx.transform.localScale = newScale;

		if(	isLink && trLinkNode	){
			fx.transform.parent		= trLinkNode;
			fx.BroadcastMessage( "SetUpdateEveryFrame", SendMessageOptions.DontRequireReceiver );
		}

		LineRendererDest lrd = fx.GetComponent<LineRendererDest>();
		if( lrd ){			
			lrd.SetStartValue( trLinkNode, linkOffset ,_attacker);
		}

		RandomPathProjectile rpp = fx.GetComponent <RandomPathProjectile>();
		// Projectiles start only when an attacker is given to pass to StartProjectile.
		if( rpp && _attacker != null ){
			rpp.StartProjectile( _attacker );
		}

		FixedPathProjectile fpp = fx.GetComponent <FixedPathProjectile>();
		if( fpp && _attacker != null ){
			fpp.StartProjectile( _attacker );
		}

		return fx.transform;
	}

	/// <summary>
	/// Same steps as the unit overload, but the anchor is a link node of a UnitBase on _dest when
	/// there is one, else _dest itself; offset, scale and facing use _dest.
	/// </summary>
	public Transform Play(Transform _dest, bool isPlaySound, UnitBase _src = null, bool isRotationXZ = true ) {
		
		if( null == prefab)
			return null;
		
		if( null == _dest)
			return null;
		
		if( isPlaySound && null != audioClip ){
			if(	null!=_dest.GetComponent<AudioSource>() ){
				ISingletonWithPrefab<SoundManager>.Instance.PlayOneShot(audioClip, SoundManager.SoundType.Effect);
			}
		}
		
		if(linkNode == ClientGameDefine.LinkNode.None)
			linkNode = ClientGameDefine.LinkNode.Link_Bottom;

		Transform	trLinkNode = null;
		if (linkNode == ClientGameDefine.LinkNode.Link_CurrentCamera) {
			if( null == Camera.main )
				return null;
			
			trLinkNode = Camera.main.transform;
		} else {
			UnitBase _target = _dest.GetComponent<UnitBase>();	
			if( _target ){
				trLinkNode	= _target.GetLinkNode (linkNode);
				if( null == trLinkNode )
					trLinkNode	= _target.Trans;
			}else{
				trLinkNode = _dest;
			}
		}

		Quaternion desiredAttackRotation = prefab.transform.rotation;
		if( _src ){
			Transform	_srcLinkNode = _src.GetLinkNode(ClientGameDefine.LinkNode.Link_Attack);
			Vector3 dir = (_srcLinkNode.position - _dest.position).normalized;
			//회전에 대한 예외처리..
			if( isRotationXZ ){
				dir.y = 0;
			}

			if (linkNode == ClientGameDefine.LinkNode.Link_CurrentCamera) {
				dir = (_dest.position - trLinkNode.position ).normalized;
			}

			desiredAttackRotation = prefab.transform.rotation * Quaternion.LookRotation (dir);
			
		}else{
			desiredAttackRotation = trLinkNode.rotation;
		}
		
		Vector3		offsetVector = CalculateOffset( _dest );
		Vector3 newScale = prefab.transform.localScale * _dest.localScale.y;

		GameObject	fx = null;
		if( trLinkNode ){
			fx = SpawnPool.Spawn( prefab, trLinkNode.position + offsetVector, desiredAttackRotation );
		}else{
			fx = SpawnPool.Spawn( prefab, _dest.position + offsetVector, desiredAttackRotation );
		}

		fx.SetActive(false);
		RefreshFrameToTime( fx );
		fx.SetActive(true);

		//최적화를 위해 스케일을 한번만 해줌..
		fx.transform.localScale = newScale;

		if(	isLink && trLinkNode	){
			fx.transform.parent		= trLinkNode;
			fx.BroadcastMessage( "SetUpdateEveryFrame", SendMessageOptions.DontRequireReceiver );
		}

		LineRendererDest lrd = fx.GetComponent<LineRendererDest>();
		if( lrd ){			
			lrd.SetStartValue( trLinkNode, linkOffset ,_src);
		}

		RandomPathProjectile rpp = fx.GetComponent <RandomPathProjectile>();
		if( rpp && _src != null ){
			rpp.StartProjectile( _src );
		}
		
		FixedPathProjectile fpp = fx.GetComponent <FixedPathProjectile>();
		if( fpp && _src != null ){
			fpp.StartProjectile( _src );
		}

		return fx.transform;
	}

	/// <summary>
	/// Spawns a caller-given prefab at a world point with a world-axis offset and the prefab's own
	/// rotation and scale. The sound needs no AudioSource and plays before the prefab check, and no
	/// parenting or projectile setup follows.
	/// </summary>
	public Transform Play(GameObject _prefab, Vector3 _position, bool isPlaySound = true) {

		if( isPlaySound && null != audioClip )
			ISingletonWithPrefab<SoundManager>.Instance.PlayOneShot(audioClip, SoundManager.SoundType.Effect);

		if( null == _prefab)
			return null;

		Vector3		offsetVector = CalculateOffset();
		Quaternion	desiredAttackRotation = _prefab.transform.rotation;
		Vector3 newScale = _prefab.transform.localScale;
		
		GameObject fx = SpawnPool.Spawn(_prefab, _position + offsetVector, desiredAttackRotation);
		RefreshFrameToTime( fx );
		
		//최적화를 위해 스케일을 한번만 해줌..
		fx.transform.localScale = newScale;
		fx.SetActive(true);

		return fx.transform;
	}

	/// <summary>
	/// Anchors at a bare transform. With isLink the spawn takes the transform's rotation times the
	/// prefab's and is parented, with no scale assigned; otherwise it gets the prefab's rotation
	/// and scale in world space. Here destructTime is set after activation.
	/// </summary>
	public Transform Play(Transform _transform, bool isPlaySound = true) {

		if( null == _transform)
			return null;

		if( null == prefab)
			return null;

		if( isPlaySound && null != audioClip ){
			if(	null!=_transform.GetComponent<AudioSource>() ){
				ISingletonWithPrefab<SoundManager>.Instance.PlayOneShot(audioClip, SoundManager.SoundType.Effect);
			}
		}

		prefab.transform.position = Vector3.zero;
		Vector3		offsetVector = CalculateOffset( _transform );
		Quaternion	desiredAttackRotation = prefab.transform.rotation;
		Vector3 newScale = prefab.transform.localScale;

		GameObject fx = null;
		if( isLink ) {
			fx	= SpawnPool.Spawn(prefab, _transform.position + offsetVector, _transform.rotation * desiredAttackRotation);
			fx.transform.parent = _transform;
		} else {
			fx	= SpawnPool.Spawn(prefab, _transform.position + offsetVector, desiredAttackRotation);

			//최적화를 위해 스케일을 한번만 해줌..
			fx.transform.localScale = newScale;
		}

		fx.SetActive(true);
		RefreshFrameToTime( fx );
		return fx.transform;
	}

	/// <summary>
	/// World-axis version: linkOffset (1, 2, 0) stays (1, 2, 0).
	/// </summary>
	private Vector3 CalculateOffset()
	{
		Vector3		offsetVector;
		offsetVector = Vector3.forward * linkOffset.z;
		offsetVector += Vector3.up * linkOffset.y;
		offsetVector += Vector3.right * linkOffset.x;

		return offsetVector;
	}

	/// <summary>
	/// Offset along the origin's own axes: linkOffset (1, 2, 0) on a transform turned 90 degrees
	/// about y, whose right is (0, 0, -1), gives (0, 2, -1).
	/// </summary>
	private Vector3 CalculateOffset( Transform _origin )
	{
		Vector3		offsetVector;
		offsetVector = _origin.forward * linkOffset.z;
		offsetVector += _origin.up * linkOffset.y;
		offsetVector += _origin.right * linkOffset.x;
		
		return offsetVector;
	}
}
