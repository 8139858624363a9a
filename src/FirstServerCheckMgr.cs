/*
 * Runs the startup checks in a fixed order on a host GameObject: server lookup, version check,
 * then routine check. A wait indicator is shown from Activate until the last check ends. Init must
 * set the GameObject before Activate, and the owner calls Update every frame. Each call polls the
 * current module's IsEnd, destroys that component and starts the next. A module that never
 * finishes holds Update on its step.
 */
using System;
using UnityEngine;

public class FirstServerCheckMgr
{
	private enum ServerCheckStep
	{
		DivergenceServer 	= 0,
		DivergenceVersion 	= 1,
		ServerIPSetting 	= 2,
		RoutineCheck 		= 3
	}
	private GameObject					_monoAttachObject;


	private DivergenceServerModule			_divergenceServerModule;
	private DivergenceVersionModule			_divergenceVersionModule;
	private RoutineCheckModule				_routineCheckModule;
	private ServerCheckStep					_serverCheckStep;

	private bool						_isEnd 		= false;
	private bool						_isActivate	= false;


	public bool IsEnd ()
	{
		return _isEnd;
	}

	public bool IsActivate ()
	{
		return _isActivate;
	}

	public void Init (GameObject attachObject)
	{
		_monoAttachObject = attachObject;
	}

	public void Activate ()
	{
		_isActivate = true;
		ISingletonDontDestroy<Main>.Instance.ShowWait();

		// All three components are added at once, so each is ready when its turn comes.
		_divergenceServerModule 	= _monoAttachObject.AddComponent<DivergenceServerModule> ();
		_divergenceVersionModule 	= _monoAttachObject.AddComponent<DivergenceVersionModule> ();
		_routineCheckModule			= _monoAttachObject.AddComponent<RoutineCheckModule> ();
		_divergenceServerModule.StartDivergenceServer ();

		_serverCheckStep = ServerCheckStep.DivergenceServer;
	}

	public void Update ()
	{
		// Ignored before Activate and after the final step.
		if (_isEnd)
			return;

		if (!_isActivate)
			return;

		switch (_serverCheckStep) 
		{
		case ServerCheckStep.DivergenceServer:
		{
			if (_divergenceServerModule.IsEnd ()) 
			{
				UnityEngine.Object.Destroy(_divergenceServerModule);
				_divergenceServerModule = null;

				_divergenceVersionModule.StartDivergenceVersion ();
				_serverCheckStep = ServerCheckStep.DivergenceVersion;
			}
		}
			break;
		case ServerCheckStep.DivergenceVersion:
		{
			if (_divergenceVersionModule.IsEnd ()) 
			{
				UnityEngine.Object.Destroy(_divergenceVersionModule);
				_divergenceVersionModule = null;

				_routineCheckModule.StartRoutineCheck();
				_serverCheckStep = ServerCheckStep.RoutineCheck;
			}
		}
			break;
		case ServerCheckStep.RoutineCheck:
			if(_routineCheckModule.IsEnd())
			{
				UnityEngine.Object.Destroy(_routineCheckModule);
				_routineCheckModule = null;

				_isEnd = true;
				ISingletonDontDestroy<Main>.Instance.HideWait();
			}
			break;
		}
	}
}
