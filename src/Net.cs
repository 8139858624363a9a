/*
 * Client-side network front end, reached through the static Instance. ConnectGameServer builds a
 * fresh ClientNet whose callbacks record the outcome in m_iNetState with Interlocked. Update,
 * called each frame once DoneLoadChapter is true, acts on that state: a failure or disconnect goes
 * to Main, and the connect callbacks fire once. Update also dispatches at most one received packet
 * to the handler registered for its id and times out a pending response. SendPacket sends a packet
 * and, when response checking is on, starts waiting for the matching reply. Init must run first,
 * since several methods dereference cnet without a null check.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientNetwork;
using System.Threading;
using Client_Header;

public class Net
{
	/// <summary>
	/// Queue size handed to ClientNet.Initialize: 1024*1024 = 1,048,576.
	/// </summary>
	const int queueSize = 1024 * 1024;
	/// <summary>
	/// Limit for the accumulated wait in m_TickCounter's elapsed units; going past it is treated as
	/// a lost connection.
	/// </summary>
	const int WAIT_TIME = 5000;
	/// <summary>
	/// Set by the constructor and cleared by Release, so the most recently constructed Net is the
	/// one Instance returns.
	/// </summary>
	protected static Net instance = null;
	ClientNet 	cnet;	
	Main 		main;
	private bool m_bDoneLoad;

	/// <summary>
	/// Kept as an int holding NET_STAT values so the ClientNet callbacks can write it with
	/// Interlocked.Exchange while Update reads it.
	/// </summary>
	private int m_iNetState;
	public enum NET_STAT : int
	{
		NONE		=	0,
		CONNECTED	=	1,
		FAIL_CONNECT =	2,
		DISCONNECTED =	3,
	}
	
	public delegate void OnEventConnected();
	private OnEventConnected m_pkOnFuncConnected ;

	private PacketRecv kPacketRecv = new PacketRecv();
	private PacketSend kPacketSend = new PacketSend(0);

	/// <summary>
	/// Handler per received packet id; AddNetworkFunction replaces any earlier entry for the same
	/// id.
	/// </summary>
	private Dictionary<ushort, _NetworkFunction> m_kNetworkFunction = new Dictionary<ushort,_NetworkFunction>();
	/// <summary>
	/// Ids present here get a connection check and error logging in SendPacket; other ids are sent
	/// without either.
	/// </summary>
	private Dictionary<ushort, int> m_kCustomProtocolClientNet = new Dictionary<ushort, int>();

	/// <summary>
	/// True while a sent request waits for its reply; ConnectionOK reports false for that whole
	/// time.
	/// </summary>
	private bool m_bResponeCheck;
	/// <summary>
	/// Master switch for response tracking; while false, SendPacket never starts a wait.
	/// </summary>
	private bool m_bResponeCheckStart;
	public bool ResponeCheckStart
	{
		get { return m_bResponeCheckStart; }
		set {m_bResponeCheckStart = value;}
	}

	private int m_iWaitResponeTime;
	private NcTickTimerTool m_TickCounter = new NcTickTimerTool();
	private ushort m_iResponeCheckID;

	public Net() 
	{
		instance = this;
		m_iNetState = (int)NET_STAT.NONE;
	}

	public static Net Instance { get{return instance;} }

	public RaidInfo RaidRoomInfo { get; set; }  // 레이드 룸 정보

	public uint BattleRoomArray { get; set; }   // ServerLogic.cs 서버에서 내려와서 게임룸 리스트 확인

	public void Start()
	{
	}

	public delegate void ConnectServerCallBack();

	private ConnectServerCallBack _ConnectCallBack;
	public void ConnectCallBack(ConnectServerCallBack cb)
	{
		_ConnectCallBack = cb;
	}

	public bool GameServerConnectionOK()
	{
		return ConnectionOK();
	}

	/// <summary>
	/// False while a reply is pending, even if the socket is connected.
	/// </summary>
	public	bool ConnectionOK()
	{
		if (m_bResponeCheck)
			return false;
		if (!cnet.Connected)
			return false;
		return true;
	}

	 public OnEventConnected OnConnected
	{
		 get { return m_pkOnFuncConnected; }
		 set { m_pkOnFuncConnected = value; }
	}

	public bool DoneLoadChapter
	{
		 set { m_bDoneLoad = value; }
		 get { return m_bDoneLoad; }
	}

	~Net() 
	{
		
	}

	public void Release()
	{
		Debug.Log("Delete Net Class!!");
		Disconnect();
		instance = null;
	}	

	/// <summary>
	/// Ends any pending wait and restarts the tick counter.
	/// </summary>
	protected bool _SM_REP_HEARTBEAT(PacketRecv kPacketRecv)
	{
		m_bResponeCheck = false;
		m_iWaitResponeTime = 0;

		m_TickCounter.StartTickCount();
		return true;
	}

	/// <summary>
	/// Returns one shared PacketSend after clearing it with the new opcode, so it must be sent
	/// before the next call reuses it.
	/// </summary>
	public PacketSend GetPacketSend(ushort opcode)
	{
		kPacketSend.Clear(opcode);		
		return kPacketSend;
	}

	public void Init(Main _main)
	{
		main = _main;
		
		// 네트워크 초기화
		cnet = new ClientNet();
		cnet.relpace_error_handler(ErrorHandler);
	}

	void ErrorHandler(string strError)
	{
		Debug.Log(strError);
	}

	/// <summary>
	/// strIP must have the form host:port; without a colon, the port lookup indexes past the split
	/// array. The ClientNet is replaced and the response wait reset before the callbacks are
	/// checked, so a null callback aborts after that replacement and never connects.
	/// </summary>
	void _TryConnect(string strIP,
				ClientNet.ConnectingSuccessedEventHandler callbackConnect,
				ClientNet.ConnectingSuccessedEventHandler callbackFailConnect,
				ClientNet.ConnectingSuccessedEventHandler callbackDisConnect)
	{
		string[] strIP_Port = strIP.Split(':');
		
		cnet = new ClientNet();
		cnet.relpace_error_handler(ErrorHandler);

		InitCheckResponse();

		if ( callbackConnect == null)
		{
			Debug.LogError("Erro Callback NULL");
			return;
		}
		if ( callbackFailConnect == null)
		{
			Debug.LogError("Erro Callback NULL");
			return;
		}				
		if ( callbackDisConnect == null)
		{
			Debug.LogError("Erro Callback NULL");
			return;
		}
		
		Debug.Log("Connect Server DNS : " + strIP_Port[0]);
		cnet.Initialize( strIP_Port[0], System.Convert.ToInt32( strIP_Port[1] ),
			queueSize,
			callbackConnect,
			new ClientNet.ConnectingFailedEventHandler( callbackFailConnect ),
			new ClientNet.DisconnectedEventHandler( callbackDisConnect ) );
		cnet.Connect();		
	}

	// ConnectGateServer()를 대체한 신규 서버연결 함수
	public void ConnectGameServer(string _strIP)
	{	
		// Drops any existing connection, then sets the state back to NONE before the new attempt
		// begins.
		Disconnect();

		Interlocked.Exchange(ref m_iNetState, (int)NET_STAT.NONE);

		_TryConnect(_strIP, 
			new ClientNetwork.ClientNet.ConnectingSuccessedEventHandler(GameConnectingSuccessed),
			new ClientNetwork.ClientNet.ConnectingSuccessedEventHandler(GameConnectingFailed),
			new ClientNetwork.ClientNet.ConnectingSuccessedEventHandler(GameDisconnect) 
			);
	}
	/// <summary>
	/// Unlike Disconnect, this leaves ClientGlobalDefine.gameServerConnected unchanged and lets the
	/// caller choose the flag passed to ClientNet.
	/// </summary>
	public void ForceDisconnect(bool bSelf = true)
	{
		if (cnet == null)
			return;
		cnet.Disconnect(bSelf);
	}
	public void Disconnect()
	{
		if (cnet == null)
			return;
		
		ClientGlobalDefine.gameServerConnected = (int)GAME_SERVER_CONNECT.eGAME_SERVER_CONNECT_FALSE;
		cnet.Disconnect(true);			
	}

	void InitCheckResponse()
	{
		m_iWaitResponeTime = 0;
		m_bResponeCheck = false;
	}

	public bool IsConnect()
	{
		if ( cnet != null ) 
		{
			return cnet.Connected;
		}
		return false;
	}

	/// <summary>
	/// Closes the connection if it is still open, resets the state to NONE and clears the response
	/// wait, then tells Main at once. Because the state becomes NONE, the next Update does not
	/// repeat this unless a callback sets the state again.
	/// </summary>
	void ProcessDisconnected()
	{
		if(cnet != null && cnet.Connected) {
			cnet.Disconnect(false);
		}

		int iNetState = m_iNetState;
		m_iNetState = (int)NET_STAT.NONE;
		m_bResponeCheck = false;

		// Main 에서 Update를 돌면서 m_iNetState를 체크하여 커넥션이 끊어졌을 시 행동을 하고있다.
		// 모듈개편으로 트리구조를 잡는 오류발생. 어차피 게임도중에 네트워크가 끊어지면 무조건 프로그램을 재시작해야 하므로 그냥 바로 행동한다.
		main.DisconncetServer();
	}

	/// <summary>
	/// Order matters. Disconnect and failure states are handled first and end the frame, then the
	/// one-shot connect callback runs, then one packet is parsed. The timeout is checked after that
	/// parse, so a reply that arrives this frame clears the wait before it can expire.
	/// </summary>
	public void Update()
    {
		if (!m_bDoneLoad) return;
		
		if (cnet == null)
			return;
	    if (m_iNetState == (int)NET_STAT.DISCONNECTED)
		{
			ProcessDisconnected();
			return;
		}
	    else if (m_iNetState == (int)NET_STAT.FAIL_CONNECT)
		{
			ProcessDisconnected();
			return;
		}

		// 접속이 완료된 이후 이벤트
		if(_ConnectCallBack != null && _conntected)
		{
			// _conntected is raised by GameConnectingSuccessed and lowered here, so the callback
			// runs once per successful connect.
			_ConnectCallBack();
			_conntected = false;
		}

		PacketParse();

		// Response 체크
		if (m_bResponeCheck)
		{
			// Elapsed time is added every frame while waiting; crossing WAIT_TIME disconnects.
			m_iWaitResponeTime += m_TickCounter.GetElapsedTickCount();
			if (m_iWaitResponeTime > WAIT_TIME)
			{
				CLIENT_PROTOCOL eProtocol = (CLIENT_PROTOCOL)m_iResponeCheckID;
				ProcessDisconnected();
				return;
			}
		}

		if (m_iNetState == (int)NET_STAT.CONNECTED) 
		{
			if( OnConnected != null ) 
			{
				// One-shot: the handler is cleared after it runs, so it must be assigned again for
				// a later connection.
				OnConnected();
				OnConnected = null;
			}
		}

    }
   
    /// <summary>
    /// Takes at most one packet per call. Any registered non-heartbeat packet clears the response
    /// wait, not just the expected reply. Heartbeats and unregistered ids are dropped without a
    /// handler. kPacketRecv is cleared after each packet for reuse.
    /// </summary>
    private void PacketParse()
    {
        if (cnet.Recv(kPacketRecv))
        {
			if (kPacketRecv.id != (ushort)CLIENT_PROTOCOL.SM_REP_HEARTBEAT)
			{
				if (m_kNetworkFunction.ContainsKey(kPacketRecv.id))
				{
					m_bResponeCheck = false;
					m_iWaitResponeTime = 0;
					m_kNetworkFunction[kPacketRecv.id](kPacketRecv);
				}
				else
				{
					CLIENT_PROTOCOL eEnum = (CLIENT_PROTOCOL)kPacketRecv.id;
				}				
			}
			else
			{
				CLIENT_PROTOCOL eEnum = (CLIENT_PROTOCOL)kPacketRecv.id;
			}
			kPacketRecv.clear();
        }
    }

	bool _conntected = false;
	/// <summary>
	/// Runs from ClientNet, not from Update, so it only records state atomically and leaves the
	/// work to the next Update.
	/// </summary>
	void GameConnectingSuccessed(object sender, NetWorkEvent e)
	{
		Interlocked.Exchange(ref m_iNetState, (int)NET_STAT.CONNECTED);		
		Debug.Log("GameConnectingSuccessed");
		Interlocked.Exchange(ref ClientGlobalDefine.gameServerConnected, (int)GAME_SERVER_CONNECT.eGAME_SERVER_CONNECT_TRUE);
		if(!_conntected)
		{
			_conntected = true;
		}
	}


	void GameConnectingFailed(object sender, NetWorkEvent e)
	{
		Interlocked.Exchange(ref m_iNetState, (int)NET_STAT.FAIL_CONNECT);
		Debug.Log("GameConnectingFailed");
		Interlocked.Exchange(ref ClientGlobalDefine.gameServerConnected, (int)GAME_SERVER_CONNECT.eGAME_SERVER_CONNECT_FALSE);
	}

	void GameDisconnect(object sender, NetWorkEvent e)
	{
		Interlocked.Exchange(ref m_iNetState, (int)NET_STAT.DISCONNECTED);
		Debug.Log("GameDisconnect");
		Interlocked.Exchange(ref ClientGlobalDefine.gameServerConnected, (int)GAME_SERVER_CONNECT.eGAME_SERVER_CONNECT_FALSE);
	}

	public void AddNetworkFunction(ushort wProtocolID, _NetworkFunction kNetworkFunction)
	{
		if(!m_kNetworkFunction.ContainsKey(wProtocolID))
		{
			m_kNetworkFunction.Add(wProtocolID, kNetworkFunction);
		}
		else
		{
			m_kNetworkFunction[wProtocolID] = kNetworkFunction;
		}
	}

	/// <summary>
	/// Returns false only when an id from the custom map is sent while disconnected; the result of
	/// the other sends is not checked. Tracking starts only if it is enabled and no wait is active.
	/// The enum name of id+1 must equal this id's name with C2S changed to S2C. For a request named
	/// C2S_LOGIN, the wait starts only if id+1 is named S2C_LOGIN.
	/// </summary>
	public bool SendPacket(PacketSend send)
	{
		int nType = 0;
		if (m_kCustomProtocolClientNet.TryGetValue(send.HeaderID, out nType))
		{
			if(!cnet.Connected)
			{
				Debug.LogError(((CLIENT_PROTOCOL)send.HeaderID).ToString() + " Server Disconnected!!!");
				return false;
			}
			if(!cnet.Send(send))
			{
				Debug.LogError(((CLIENT_PROTOCOL)send.HeaderID).ToString() + " send fail");
			} 
		}
		else
		{
			cnet.Send(send);
		}

		if (!m_bResponeCheckStart)
			return true;

		if (m_bResponeCheck)
			return true;

		string strSend = ((CLIENT_PROTOCOL)send.HeaderID).ToString();
		strSend = strSend.Replace("C2S", "S2C");
		ushort iSend = (ushort)(send.HeaderID + 1);
		string strSend2 = ((CLIENT_PROTOCOL)iSend).ToString();
		if (strSend == strSend2)
		{
			m_iResponeCheckID = send.HeaderID;
			m_bResponeCheck = true;
			m_TickCounter.StartTickCount();
		}
		return true;
	}

}
