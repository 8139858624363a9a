using Client_Header;

/// <summary>
/// Message ids of the friend, deck, scenario and adventure code. Callers pass them uncast into
/// ushort parameters, so they are int constants. Each is another name for a CLIENT_PROTOCOL
/// message, chosen from the fields its sender writes or its handler reads.
/// </summary>
public static class PROTOCOL
{
	// Deck
	public const int DECK_UPDATE_REQ		= (int)CLIENT_PROTOCOL.C2S_DECK_SET;
	public const int DECK_UPDATE_ACK		= (int)CLIENT_PROTOCOL.S2C_DECK_SET;
	/// <summary>
	/// Nothing sends C2S_DECK_INFO; the server pushes the decks. SM_CMD_GET_HERO_DECK_INFO (253)
	/// could also be meant.
	/// </summary>
	public const int DECK_INFO_ACK			= (int)CLIENT_PROTOCOL.S2C_DECK_INFO;

	// Friends
	public const int FRIEND_DELETE_REQ		= (int)CLIENT_PROTOCOL.C2S_FRIEND_DELETE;
	public const int FRIEND_DELETE_ACK		= (int)CLIENT_PROTOCOL.S2C_FRIEND_DELETE;
	/// <summary>
	/// Rejecting a received friend request.
	/// </summary>
	public const int FR_REQ_DELETE_REQ		= (int)CLIENT_PROTOCOL.C2S_FRIEND_RECEIVED_REQUEST_DELETE;
	public const int FR_REQ_DELETE_ACK		= (int)CLIENT_PROTOCOL.S2C_FRIEND_RECEIVED_REQUEST_DELETE;
	public const int COMMUNITY_ACCEPT_REQ	= (int)CLIENT_PROTOCOL.C2S_FRIEND_RECEIVED_REQUEST_ACCEPT;
	public const int COMMUNITY_ACCEPT_ACK	= (int)CLIENT_PROTOCOL.S2C_FRIEND_RECEIVED_REQUEST_ACCEPT;
	public const int COMMUNITY_ADD_FRIEND_REQ	= (int)CLIENT_PROTOCOL.C2S_FRIEND_REQUEST;
	public const int COMMUNITY_ADD_FRIEND_ACK	= (int)CLIENT_PROTOCOL.S2C_FRIEND_REQUEST;
	/// <summary>
	/// Cancelling a friend request the player sent.
	/// </summary>
	public const int COMMUNITY_CM_QRY_REQUEST_CANCEL		= (int)CLIENT_PROTOCOL.C2S_FRIEND_REQUESTED_DELETE;
	public const int COMMUNITY_CM_QRY_REQUEST_CANCEL_ANSWER	= (int)CLIENT_PROTOCOL.S2C_FRIEND_REQUESTED_DELETE;
	public const int COMMUNITY_CM_QRY_USER_SEARCH			= (int)CLIENT_PROTOCOL.C2S_FRIEND_USER_SEARCH_BY_NICKNAME;
	public const int COMMUNITY_CM_QRY_USER_SEARCH_ANSWER	= (int)CLIENT_PROTOCOL.S2C_FRIEND_USER_SEARCH_BY_NICKNAME;
	public const int COMMUNITY_REFRESH_COMMON_INFO_REQ		= (int)CLIENT_PROTOCOL.C2S_FRIEND_COMMON_UPDATED_INFO;
	public const int COMMUNITY_REFRESH_COMMON_INFO_ACK		= (int)CLIENT_PROTOCOL.S2C_FRIEND_COMMON_UPDATED_INFO;
	/// <summary>
	/// The same refresh as COMMUNITY_REFRESH_COMMON_INFO, sent when the friend page opens; its
	/// reply goes to the same handler.
	/// </summary>
	public const int COMMUNITY_CM_QRY_SILENCE_COMMUNITY_INFO		= (int)CLIENT_PROTOCOL.C2S_FRIEND_COMMON_UPDATED_INFO;
	public const int COMMUNITY_SC_SILENCE_COMMUNITY_INFO_ANSWER	= (int)CLIENT_PROTOCOL.S2C_FRIEND_COMMON_UPDATED_INFO;
	/// <summary>
	/// Server push telling the lobby that friend data changed.
	/// </summary>
	public const int COMMUNITY_SC_NOT_NEW_COMMUNITY_INFO	= (int)CLIENT_PROTOCOL.SM_CMD_FRIEND_COMMON_UPDATED_INFO;
	public const int COMMUNITY_GET_SIMPLE_INFO_REQ			= (int)CLIENT_PROTOCOL.CM_QRY_USER_SIMPLE_INFO;
	public const int COMMUNITY_GET_SIMPLE_INFO_ACK			= (int)CLIENT_PROTOCOL.SM_REP_USER_SIMPLE_INFO;

	// Bard scenario
	public const int CS_CLEAR_INFO_REQ			= (int)CLIENT_PROTOCOL.C2S_BARD_SCENARIO_INFO;
	public const int SC_CLEAR_INFO				= (int)CLIENT_PROTOCOL.S2C_BARD_SCENARIO_INFO;
	public const int CS_NEXT_BATTLE				= (int)CLIENT_PROTOCOL.C2S_BARD_SCENARIO_NEXT_BATTLE;
	public const int SC_NEXT_BATTLE				= (int)CLIENT_PROTOCOL.S2C_BARD_SCENARIO_NEXT_BATTLE;
	/// <summary>
	/// A stage with no battle: the reply carries the stage's rewards.
	/// </summary>
	public const int CS_START_NON_BATTLE		= (int)CLIENT_PROTOCOL.C2S_BARD_SCENARIO_SCENE_REWARD;
	public const int SC_START_NON_BATTLE		= (int)CLIENT_PROTOCOL.S2C_BARD_SCENARIO_SCENE_REWARD;
	public const int SC_END_BATTLE_BARD_SONG	= (int)CLIENT_PROTOCOL.S2C_BARD_SCENARIO_FIRST_BATTLE_END;

	// Adventurer association
	public const int QUEST_STAGE_START_REQ	= (int)CLIENT_PROTOCOL.CM_QRY_START_STAGE_ADVENTURE_INFO;
	public const int QUEST_STAGE_START_ACK	= (int)CLIENT_PROTOCOL.SM_REP_START_STAGE_ADVENTURE_INFO;
	public const int QUEST_COMPLETE_REQ		= (int)CLIENT_PROTOCOL.CM_QRY_COMPELTE_ADVENTRURE;
	public const int QUEST_COMPLETE_ACK		= (int)CLIENT_PROTOCOL.SM_REP_COMPELTE_ADVENTURE;
	/// <summary>
	/// A list of quest records the server sends unasked. SM_REP_ADVENTURE_INFO (256) could also
	/// be meant.
	/// </summary>
	public const int UPDATE_QUEST_ACK		= (int)CLIENT_PROTOCOL.SM_REP_REFRESH_ADVENTURE_INFO;
	/// <summary>
	/// Dungeon id and highest step of a cleared dungeon, sent unasked. Which message this is can't
	/// be told from the code; the daily dungeon clear reply is the closest.
	/// </summary>
	public const int ADVENTURE_DUNGEON_CLEARED_ACK	= (int)CLIENT_PROTOCOL.SM_REP_DAILY_DUNGEON_CLEAR;
	public const int ABYSS_RUINS_STAGE_START_REQ	= (int)CLIENT_PROTOCOL.CM_QRY_ABYSS_RUINS_STAGE_START;
	public const int ABYSS_RUINS_STAGE_START_ACK	= (int)CLIENT_PROTOCOL.SM_REP_ABYSS_RUINS_STAGE_START;
	/// <summary>
	/// Registered as a handler id: the stage-clear notice the server sends.
	/// </summary>
	public const int ABYSS_RUINS_STAGE_CLEAR_REQ	= (int)CLIENT_PROTOCOL.SM_REP_ABYSS_RUINS_STAGE_CLEAR;

	public static class AC
	{
		/// <summary>
		/// RaidManager sends the same request as the literal 299.
		/// </summary>
		public const int CM_QRY_RAID_MATCH = (int)CLIENT_PROTOCOL.CM_QRY_RAID_MATCH;
	}
}
