//----------------------------------------------------------------------------
//
// ギミックの通常タイプ
//
// ギミックオブジェクトをイベントからの演出に調整していくためのクラスです。
//
//
//----------------------------------------------------------------------------

using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Death here differs from MonsterController. There is no battle-phase check, and an instant death
/// adds to GainedTresureBoxCount and leaves the dead animation to OnBattleEvent. Unlike the base,
/// it does not remove the unit from the turn order or team.
/// </summary>
public class ObjectController : MonsterController
{
	/// <summary>
	/// Found on the main camera the first time StartEvent runs, and kept afterwards.
	/// </summary>
	protected SkillCameraPlayer skillCameraPlayer;
	protected SkillCameraPlayerOrtho skillCameraPlayerOrtho;

	/// <summary>
	/// Set by StartEvent and cleared by UpdateCheckEventState once the event is over; while it is
	/// false, Update does nothing.
	/// </summary>
	public bool checkUpdate {
		get;
		set;
	}

	void Update()
    {
		// フラグが終了した場合は、何もしない
		if( checkUpdate == false) {
			return;
		}
		
		// EndEvent runs once per event, because the check clears checkUpdate before it returns
		// true.
		if(UpdateCheckEventState())
		{
			EndEvent();
		}
	}
	
	/// <summary>
	/// Returns true, and clears checkUpdate, only when a model animation exists and has stopped and
	/// none of the camera conditions below returns early.
	/// </summary>
	public bool UpdateCheckEventState()
	{
		// animation
		if(modelAnimation == null || modelAnimation.isPlaying)
		{
			return false;
		}
		
		// カメラ
		if( skillCameraPlayer != null && skillCameraPlayer.IsAllCameraWorkEnd() ) {
			return false;
		}
		
		if( skillCameraPlayerOrtho != null && skillCameraPlayerOrtho.IsPlaying() ) {
			return false;
		}

		if (model.GetCameraAnimationController() != null && model.GetCameraAnimationController().IsPlay())
		{
			return false;
		}
		
		// 終了
		checkUpdate = false;
		return true;
	}


	
	/// <summary>
	/// Returns the value PlayAnimation gives for the event's animName. The marker is hidden, the
	/// event object is handed to the model, and the hit count is copied with shootCount reset
	/// before OnSkillStart. checkUpdate is raised so Update starts polling.
	/// </summary>
	public float StartEvent( SkillBase _event ) {
		float clipInitTime	= 0.0f;
		
		if( skillCameraPlayer == null ) {
			skillCameraPlayer = Camera.main.gameObject.GetComponent<SkillCameraPlayer>();
		}
		
		if( skillCameraPlayerOrtho == null ) {
			skillCameraPlayerOrtho = Camera.main.gameObject.GetComponent<SkillCameraPlayerOrtho>();
		}
		
		
		// フラグ確認を開始
		checkUpdate = true;
		
		// マーカー消す
		BattleController.Instance.marker.DisableMarker();
		
		// skillのアニメーション
		clipInitTime = PlayAnimation( _event.animName, 0.0f );
		
		// skillオブジェクトをセットする
		model.SetSkill( _event.gameObject );

		attackHitCount	= _event.hitCount;
		shootCount		= 0;
		
		// skillのスタート処理
		_event.OnSkillStart();
		
		return clipInitTime;
	}
	
	/// <summary>
	/// 終了処理をする
	/// </summary>
	public void EndEvent()
	{
		// スピードを戻す
		Time.timeScale = BattleController.battleSpeed;
		
		// Zeroing y keeps only the horizontal heading and removes any pitch the event left.
		Vector3 dir = trans.forward;
		dir.y = 0;
		trans.forward = dir;
		
		// スキル終了処理をする
		if(model != null)
		{
			model.OnSkillEnd();
		}
		
		// スキル終了ことをモデルに伝える
		model.SetSkill( null );
	}

	
	/// <summary>
	/// 死亡処理
	/// </summary>
	/// <param name="_attackerPos">反対方向に飛ばす必要になったときようのやつ</param>
	/// <param name="_instantDead">　すぐに死ぬかどうか。</param>
	public override void OnDead( Vector3 _attackerPos, bool _instantDead ){
		
		
		StopCoroutine( "DamageEffect" );
		
		if (state == UnitState.Dead) {
			return;
		}
		health.HP		= 0;

		if( false == _instantDead ) {
			return;
		}
		
		// Setting BattleEventState.Dead is what makes OnBattleEvent later play the dead clip and
		// run DeadEffect.
		DllBattleCore.Core.ProcessDie(battleId);
		SetBattleEventState (BattleEventState.Dead);

		state = UnitState.Dead;
		
		PlayVoice( VoiceType.Die, 0 );
		
		if( BattleController.Instance ) {
			BattleController.Instance.GainedTresureBoxCount++;
		}
		
		// 所属していたタイルの情報をクリア
		if( currentTile ) {
			currentTile.tileOnUnit = null;
		}
		
		if (overheadGauge != null) {
			overheadGauge.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the object once deadAnimTime has passed.
	/// </summary>
	protected override IEnumerator DeadEffect( float deadAnimTime ) {
		yield return new WaitForSeconds( deadAnimTime );
		
		gameObject.SetActive( false );
	}// end IEnumerator DeadEffect( float deadAnimTime )

	protected override IEnumerator DamageEffect( float damageAnimTime ) {
		yield return new WaitForSeconds( damageAnimTime );
		
		PlayCrowdControlAnimation( 0.0f );
	} // end IEnumerator DamageEffect( float damageAnimTime )
    
	public override void DoPlayDamageMotion() {
		StopCoroutine( "DamageEffect" );
		
		// 死亡の時はそのままにしておく
		if( IsDead() ){
			return;
		}

		state = UnitState.Damage;
		PlayVoice( VoiceType.Damage, 0 );
		
		if(modelAnimation.IsPlaying("damage")) {
			modelAnimation.Stop();
		}
		float _animTime			= PlayAnimation( "damage", 0.0f );

		StartCoroutine( "DamageEffect", _animTime );
	}// end void DoPlayDamageMotion()
	
	/// <summary>
	/// バトルイベント専用ステートの制御を行うコルーチン
	/// </summary>
	/// <returns>The battle event.</returns>
	public override IEnumerator OnBattleEvent()
	{

		if (battleEventState == BattleEventState.Dead) {// battleEventState は、killedとは独立している。
			BattleController.PlayFocus(GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position, false);

			float animTime = 0;
			
			if(modelAnimation != null && modelAnimation.GetClip( "dead" ) != null)
			{
				modelAnimation.Play( "dead" );
				animTime = modelAnimation["dead"].length;
			}
			
			yield return StartCoroutine (DeadEffect (animTime));// 子クラスで、キャラを消すかどうかを制御する
		}


		// Runs whether or not the dead branch ran, so the battle state is always restored and the
		// event state is reset to None.
		BattleController.Instance.RestoreBattleState();
		battleEventState = BattleEventState.None;
	}
}
