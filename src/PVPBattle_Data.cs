/*
 * Holds the record of one PVP battle in the static _saveBattleData and converts it to and from a
 * little-endian binary stream with BinaryWriter and BinaryReader. ProcessBattleDataSave writes the
 * scene ID, the opponent heroes, both duel index lists and every turn, then passes the stream to
 * ZipSaveData. ProcessBattleDataLoad clears the record and reads the same layout back. The reader
 * takes each list length from a count written before it, so save and load must keep the same field
 * order and widths.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class PVPBattle_Data
{
	/// <summary>
	/// One recorded turn. The three lists are parallel, with one entry per affected unit, and they
	/// share a single count in the stream.
	/// </summary>
	public class PVPBATTLETURNDATA
	{
		public byte			result = 0;
		public byte			unitDuelID = 0;
		public byte 		actionType = 0;
		public ushort		moveTileIdx = 0;
		public ushort		targetOnTileIdx = 0;		
		public int			skillIndex = 0;			
		public List<byte>	unitDuelIDList = new List<byte>();		
		public List<byte>	damageTypeList = new List<byte>();		
		public List<float> 	hitDamageList = new List<float>();		
	};

	/// <summary>
	/// opponentHeroSpawnIdxList has no count of its own in the stream, so it must hold exactly as
	/// many entries as opponentHeroIDList.
	/// </summary>
	public class PVPBATTLEDATA
	{
		public List<int> 	opponentHeroIDList = new List<int>();
		public List<byte>	opponentHeroSpawnIdxList = new List<byte>();
		public List<byte> 	playerDuelIdxList = new List<byte>();
		public List<byte> 	otherPlayerDuelIdxList = new List<byte>();
		public List<PVPBATTLETURNDATA>	pvpBattleTurnList = new List<PVPBATTLETURNDATA>();
				
		public void Clear()
		{
			opponentHeroIDList.Clear();
			opponentHeroSpawnIdxList.Clear();
			playerDuelIdxList.Clear();
			otherPlayerDuelIdxList.Clear();
			pvpBattleTurnList.Clear();
		}	
	};

	private static string 		kSendWebAddress = "test.test.test/aaa.php";
	public static PVPBATTLEDATA _saveBattleData = new PVPBATTLEDATA();

	// save
	public static void ProcessBattleDataSave()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

		// The scene ID leads the stream, and the loader reads it first so its later reads line up.
		binaryWriter.Write(StageManager.SceneID);

		binaryWriter.Write(_saveBattleData.opponentHeroIDList.Count);
		foreach(int data in _saveBattleData.opponentHeroIDList)
			binaryWriter.Write(data);		
		// Written without a count, because the loader reuses the hero ID count for this list. A
		// length mismatch would shift every later read.
		foreach(byte data in _saveBattleData.opponentHeroSpawnIdxList)
			binaryWriter.Write(data);

		binaryWriter.Write(_saveBattleData.playerDuelIdxList.Count);
		foreach(byte data in _saveBattleData.playerDuelIdxList)
			binaryWriter.Write(data);

		binaryWriter.Write(_saveBattleData.otherPlayerDuelIdxList.Count);
		foreach(byte data in _saveBattleData.otherPlayerDuelIdxList)
			binaryWriter.Write(data);

		binaryWriter.Write(_saveBattleData.pvpBattleTurnList.Count);
		foreach(PVPBATTLETURNDATA dataList in _saveBattleData.pvpBattleTurnList)
		{
			binaryWriter.Write(dataList.result);
			binaryWriter.Write(dataList.unitDuelID);
			binaryWriter.Write(dataList.actionType);
			// Tile indexes widen to four bytes each, and the loader narrows them back to ushort.
			binaryWriter.Write((uint)dataList.moveTileIdx);
			binaryWriter.Write((uint)dataList.targetOnTileIdx);
			binaryWriter.Write(dataList.skillIndex);

			// One count covers all three target lists. A turn with two targets takes 15 bytes of
			// fixed fields, 4 for the count, 2 unit IDs, 2 damage types and 8 bytes of floats, 31
			// bytes in all.
			binaryWriter.Write(dataList.unitDuelIDList.Count);
			foreach(byte data in dataList.unitDuelIDList)
				binaryWriter.Write(data);		
			
			foreach(byte data in dataList.damageTypeList)
				binaryWriter.Write(data);		
			
			foreach(float data in dataList.hitDamageList)
				binaryWriter.Write(data);		
		}

		ZipSaveData(memoryStream, "testData");
		binaryWriter.Close();
		memoryStream.Close();
	}

	// load
	public static void ProcessBattleDataLoad(byte[] bytes)
	{
		// Emptied first so that a second load replaces the record rather than appending to it. If
		// a read below throws, the record is left partly filled.
		_saveBattleData.Clear();

		MemoryStream memoryStream = new MemoryStream(bytes);
		BinaryReader binaryReader = new BinaryReader(memoryStream);

		// Reads past the leading scene ID; the value is not stored.
		int sceneID = binaryReader.ReadInt32();

		// A truncated stream makes BinaryReader throw EndOfStreamException partway through these
		// loops.
		int loadCount = binaryReader.ReadInt32();
		for(int loop = 0; loop < loadCount; ++ loop)
			_saveBattleData.opponentHeroIDList.Add(binaryReader.ReadInt32());
		for(int loop = 0; loop < loadCount; ++ loop)
			_saveBattleData.opponentHeroSpawnIdxList.Add(binaryReader.ReadByte());
		
		loadCount = binaryReader.ReadInt32();
		for(int loop = 0; loop < loadCount; ++ loop)
			_saveBattleData.playerDuelIdxList.Add(binaryReader.ReadByte());

		loadCount = binaryReader.ReadInt32();
		for(int loop = 0; loop < loadCount; ++ loop)
			_saveBattleData.otherPlayerDuelIdxList.Add(binaryReader.ReadByte());

		loadCount = binaryReader.ReadInt32();
		for(int loop = 0; loop < loadCount; ++ loop)
		{
			PVPBATTLETURNDATA dataList = new PVPBATTLETURNDATA();

			dataList.result = binaryReader.ReadByte();
			dataList.unitDuelID = binaryReader.ReadByte();
			dataList.actionType = binaryReader.ReadByte();
			// The ushort cast drops the upper two bytes of each stored uint.
			dataList.moveTileIdx = (ushort)binaryReader.ReadUInt32();
			dataList.targetOnTileIdx = (ushort)binaryReader.ReadUInt32();
			dataList.skillIndex = binaryReader.ReadInt32();

			int extraLoopCount = binaryReader.ReadInt32();
			for(int extraLoop = 0; extraLoop < extraLoopCount; ++ extraLoop)
				dataList.unitDuelIDList.Add(binaryReader.ReadByte());
			
			// Damage types and hit damages reuse the unit ID count, mirroring the save layout.
			for(int extraLoop = 0; extraLoop < extraLoopCount; ++ extraLoop)
				dataList.damageTypeList.Add(binaryReader.ReadByte());
			
			for(int extraLoop = 0; extraLoop < extraLoopCount; ++ extraLoop)
				dataList.hitDamageList.Add(binaryReader.ReadSingle());

			_saveBattleData.pvpBattleTurnList.Add(dataList);
		}

	}

	private static void ZipSaveData(MemoryStream memoryStream, string entryName)
	{

	}

	private static void UnZipSaveData(MemoryStream memoryStream)
	{

	}

	private static void SendWWWPlayData(byte[] bytes)
	{
		WWW webObject = new WWW(kSendWebAddress, bytes);
	
	}

	private static void RecvWWWPlayData(long accountUnique, int dataIndex)
	{
		MemoryStream memoryStream = new MemoryStream();
		UnZipSaveData(memoryStream);
		
	}

	private static void RecvRePlayDataListWWW(long accountUnique)
	{
	}
}
