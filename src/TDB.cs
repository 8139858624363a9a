/*
 * Loads the game's table data into one TDBLoader.TDBManager and offers static lookups into it.
 * Awake creates the manager and publishes it through the static tdbManager field. DownloadTDB then
 * either loads a zipped TextAsset from an asset bundle, which DownloadCompleted unpacks, or reads
 * loose files through LoadFromLocal. Both paths read version.xml into
 * ClientGlobalDefine.tdbVersion, call SetupTDBFilePath to register each table's file name per
 * type, load every registered table with LoadTdbFile, set the isFailed and isLoaded flags and pass
 * isLoaded to the callback given to DownloadTDB. The lookups by type, table and index or UID read
 * through tdbManager, so they need Awake to have run and the tables to be loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Ionic.Zip;
using System.Xml;
using UnityEngine;
using TDBLoader;

/// <summary>
/// Component set up through ISingletonDontDestroy; its instance members drive loading, and its
/// static members read from the tables that loading fills.
/// </summary>
public class TDB : ISingletonDontDestroy<TDB>
{

    /// <summary>
    /// Handle used by every static lookup below; Awake points it at the same manager as
    /// _tdbManager, so it is null until Awake has run.
    /// </summary>
    public static TDBManager tdbManager = null;
    /// <summary>
    /// Manager used by the loading methods to register file names and parse tables.
    /// </summary>
    TDBManager _tdbManager = null;

    /// <summary>
    /// Becomes true only when a load pass ends with isFailed still false.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// Only ever set to true in this class: by a missing table, an unreadable file or a parse
    /// error.
    /// </summary>
    private bool isFailed;
    /// <summary>
    /// Set true when DownloadTDB starts; cleared on success inside DownloadCompleted, or by
    /// DownloadTDB after LoadFromLocal returns.
    /// </summary>
    private bool isLoading;

    /// <summary>
    /// The callback receives isLoaded, so false means at least one table failed.
    /// </summary>
    public delegate void TDBLoadCompleteFunc(bool result);
    /// <summary>
    /// Stored by DownloadTDB and invoked without a null check at the end of both load paths, so
    /// DownloadTDB has to set it before LoadFromLocal or DownloadCompleted runs.
    /// </summary>
    private TDBLoadCompleteFunc tdbLoadCompleteFunc;
    /// <summary>
    /// Set true in Awake and not changed in this class, so DownloadTDB takes the asset bundle
    /// branch.
    /// </summary>
    private bool loadFromAssetBundle;
    /// <summary>
    /// Prepended directly to "version.xml" and to each table path, so a folder value needs its own
    /// trailing separator.
    /// </summary>
    private string localTDBPath = String.Empty;

    public bool IsLoaded()
    {
        return isLoaded;
    }

    public bool IsFailed()
    {
        return isFailed;
    }

    public bool IsLoading()
    {
        return isLoading;
    }

    /// <summary>
    /// Runs before any load, which is why the manager and the static handle exist by the time
    /// DownloadTDB or a static lookup is called.
    /// </summary>
    void Awake()
    {
        _tdbManager = new TDBLoader.TDBManager();
        tdbManager = _tdbManager;
        loadFromAssetBundle = true;
    }

    /// <summary>
    /// Coroutine that picks the load source; the bundle branch yields until the bundle load
    /// finishes, while the local branch runs all loading synchronously in the first step.
    /// </summary>
    public IEnumerator DownloadTDB( TDBLoadCompleteFunc func)
    {
        tdbLoadCompleteFunc = func;
        if (loadFromAssetBundle == true)
        {
            isLoaded = false;
            isLoading = true;
            string tdbName = "tdb/tdb";
            // "tdb/tdb" plus ".abd" gives the bundle name "tdb/tdb.abd"; the asset requested from
            // it is "tdb".
            string assetbundleName = tdbName + ".abd";
            // DownloadCompleted is handed to the bundle loader as the handler for the loaded
            // object, and all table parsing happens inside it.
            yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(assetbundleName, "tdb", DownloadCompleted, SafeInstantiater.InstantiateType.None, false, ABLoadingType.TDB));
            // Unloading happens only after the yielded load coroutine has finished.
            AssetBundleManager.Instance.UnloadAssetBundleList(ABLoadingType.TDB, false);
        }
        else
        {
            isLoaded = false;
            isLoading = true;
            // LoadFromLocal invokes the callback itself, before the next line runs, so the
            // callback still sees IsLoading() as true.
            LoadFromLocal();
            isLoading = false;
        }
    }

    /// <summary>
    /// Builds the file list for every type from the table enum names. For each ClientTDBPath from
    /// Account up to Max it rescans the whole table enum range and keeps the names whose text
    /// before the first underscore equals the type name. Example: type Account and table
    /// Account_Account_Exp give the prefix "Account", a match, then removing 8 characters
    /// ("Account_") leaves "Account_Exp", registered as "Account/Account_Exp". Both loops rely on
    /// ++ stepping through the enum values in order.
    /// </summary>
    void SetupTDBFilePath()
    {
        for (ClientTDBDefine.ClientTDBPath typeIndex = ClientTDBDefine.ClientTDBPath.Account; typeIndex < ClientTDBDefine.ClientTDBPath.Max;
            typeIndex++)
        {
            string strTypeName = typeIndex.ToString();
            // Length of the type name, used with +1 below to strip the "Type_" prefix.
            int nTypeIndex = strTypeName.Length;

            for (DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG tableIndex = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp;
                tableIndex < DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.TDB_MAX;
                tableIndex++)
            {
                bool bEqualType = true;
                string strTableIndex = tableIndex.ToString();

                // Text before the first underscore; a table name without any underscore yields the
                // whole name and matches only a type of that exact name.
                string typeIndexName = strTableIndex.Split('_')[0];

                bEqualType = typeIndexName == strTypeName;

                if ( bEqualType == false )
                    continue;

                // Drops the type name and its underscore, leaving the file name part of the table.
                strTableIndex = strTableIndex.Remove(0, nTypeIndex+1);              
               

                // The folder/name form used as the key: the archive path gets upper-cased for
                // lookup, and the local path gets ".bytes" appended.
                string str = string.Format("{0}/{1}", typeIndex.ToString(), strTableIndex);

                AddFileNameByType(typeIndex, str, tableIndex);
            }
        }
    }

    /// <summary>
    /// Passes the enum values to the manager as uint; the result is true in every case.
    /// </summary>
    bool AddFileNameByType(ClientTDBDefine.ClientTDBPath eTdbType, string FileName,
        DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex)
    {
        _tdbManager.AddFileNameByType((uint)eTdbType, ref FileName, (uint)eTableIndex);
        return true;
    }

    /// <summary>
    /// Serializes obj with BinaryFormatter into an in-memory stream and returns the bytes written.
    /// </summary>
    public static byte[] ObjectToByteArray(UnityEngine.Object obj)
    {
        var bf = new BinaryFormatter();
        using (var ms = new MemoryStream())
        {
            bf.Serialize(ms, obj);
            return ms.ToArray();
        }
    }

    /// <summary>
    /// Handler for the loaded bundle asset. obj must be a TextAsset whose bytes form a zip archive:
    /// the archive's ".bytes" entries are indexed by upper-cased path, version.xml sets the
    /// version, and then every registered table is looked up and parsed. The result is true
    /// whenever the method returns.
    /// </summary>
    bool DownloadCompleted(UnityEngine.Object obj, string abName)
    {
        // A non-TextAsset object makes this cast throw InvalidCastException.
        var loadTextAsset = (UnityEngine.TextAsset)obj;
        var downloadBytes = loadTextAsset.bytes;

        MemoryStream zipMemStream = new MemoryStream();
        zipMemStream.Write(downloadBytes, 0, downloadBytes.Length);
        // Rewinding is needed because Write leaves the position at the end, where ZipFile.Read
        // would find no data.
        zipMemStream.Position = 0;

        // Keys are upper-cased "folder/name" without extension; values are extracted entries, set
        // to null once parsed.
        Dictionary<string, MemoryStream> zipMemStreamList = new Dictionary<string, MemoryStream>();

        using (var zip = Ionic.Zip.ZipFile.Read(zipMemStream))
        {
            foreach (var zipentry in zip)
            {
                // Example: entry "Account/Account_Exp.bytes" gives "Account" + "/" +
                // "Account_Exp", stored upper-cased as "ACCOUNT/ACCOUNT_EXP" to match the
                // upper-cased registered path.
                string fileName = Path.GetDirectoryName(zipentry.FileName) + "/" + Path.GetFileNameWithoutExtension(zipentry.FileName);
                string extention = Path.GetExtension(zipentry.FileName);
                // The extension test is case-sensitive, so an entry ending in ".BYTES" is not
                // indexed.
                if (fileName != String.Empty && extention == ".bytes")
                {
                    MemoryStream tbdMemStream = new MemoryStream();
                    zipentry.Extract(tbdMemStream);
                    // Dictionary.Add throws ArgumentException when two entries map to the same
                    // upper-cased key, such as names that differ only in case.
                    zipMemStreamList.Add(fileName.ToUpper(), tbdMemStream);
                }
                else if (zipentry.FileName.Contains("version.xml") == true)
                {
                    // TDB 버전 읽기
                    MemoryStream tbdMemStream = new MemoryStream();
                    // Any entry whose path contains "version.xml" and is not a ".bytes" table
                    // reaches this branch.
                    zipentry.Extract(tbdMemStream);

                    XmlDocument xml = new XmlDocument();
                    // With no resolver, the parser loads no external DTDs or entities.
                    xml.XmlResolver = null;
                    // ToArray returns only the data written, without the spare buffer capacity.
                    // The file is decoded as UTF-16 little-endian.
                    byte[] data = tbdMemStream.ToArray();
                    string strResult = System.Text.Encoding.Unicode.GetString(data);
                    // Trimming strips surrounding whitespace so the XML parser starts at the
                    // markup.
                    strResult = strResult.Trim();
                    System.IO.TextReader tr = new System.IO.StringReader(strResult);
                    xml.Load(tr);

                    // Matches only a root element named VERSION; LastChild.Value is the text of
                    // its last child node, so <VERSION>123</VERSION> yields "123".
                    XmlNodeList nodes = xml.SelectNodes("VERSION");
                    XmlNode node = nodes.Item(0);
                    string tdbVer = node.LastChild.Value;

                    int newVer = 0;
                    // A value that doesn't parse leaves the previous tdbVersion in place.
                    if (Int32.TryParse(tdbVer, out newVer))
                    {
                        ClientGlobalDefine.tdbVersion = newVer;
                    }
                }
            }
        }

        // The file list must exist before the lookups below; the archive itself is indexed
        // beforehand and does not depend on it.
        SetupTDBFilePath();

        for (ClientTDBDefine.ClientTDBPath typeIndex = ClientTDBDefine.ClientTDBPath.Account; typeIndex < ClientTDBDefine.ClientTDBPath.Max;
            typeIndex++)
        {
            List<TDBLoader.TdbFileTypeInfo> list = _tdbManager.GetFileNameByType((uint)typeIndex);

            for (int i = 0; i < list.Count; ++i)
            {
                TDBLoader.TdbFileTypeInfo value = list[i];

                // Upper-casing matches the keys built from the archive entries.
                string upperStrPath = value.strFileName.ToUpper();
                if (upperStrPath == null)
                {
                    isFailed = true;
                    continue;
                }
                else if (zipMemStreamList.ContainsKey(upperStrPath) == false)
                {
                    Debug.LogError("TDB File not found - " + upperStrPath);
                    isFailed = true;
                    continue;
                }
                
                // A null value here means this path was already parsed and cleared at the end of
                // an earlier pass, for example when the same path is registered twice, and that
                // case is treated as a failure.
                MemoryStream memStream = zipMemStreamList[upperStrPath];
                if (memStream != null)
                {
                    // Extract leaves the position at the end, so the stream is rewound before the
                    // manager reads it.
                    memStream.Position = 0;

                    // When a table fails to parse, isFailed is set and the rest of this type is
                    // skipped.
                    byte nAssert = _tdbManager.LoadTdbFile((uint)typeIndex, memStream, value.dwTableIndex);
                    if (nAssert != TDBManager.ASSERT_OP_SUCCESS)
                    {
                        isFailed = true;
                        memStream.Close();
                        break;
                    }
                    memStream.Close();
                    // Clearing the entry drops the parsed data's stream from the dictionary; a
                    // repeat lookup of the same path then reaches the failure branch.
                    zipMemStreamList[upperStrPath] = null;
                }
                else
                {
                    isFailed = true;
                    break;
                }
            }
            
        }

        // On failure neither flag changes here, so isLoaded stays false and isLoading stays true.
        if (IsFailed() == false)
        {
            isLoaded = true;
            isLoading = false;
        }

        // Invoked on success and on failure alike, with false whenever any table failed.
        tdbLoadCompleteFunc(isLoaded);

        return true;
    }

    /// <summary>
    /// Same sequence as DownloadCompleted, but it reads from disk: version.xml is read from
    /// localTDBPath and each table from localTDBPath + path + ".bytes", using the registered path's
    /// original case. It is called from DownloadTDB, which has already stored the callback invoked
    /// at the end.
    /// </summary>
    public void LoadFromLocal()
    {
        string fileName = localTDBPath + "version.xml";
        XmlDocument xml = new XmlDocument();
        xml.XmlResolver = null;
        // A missing or malformed version.xml throws here instead of setting isFailed.
        xml.Load(fileName);

        XmlNodeList nodes = xml.SelectNodes("VERSION");
        XmlNode node = nodes.Item(0);
        // As in DownloadCompleted, the text of the root VERSION element's last child is taken as
        // the version.
        string tdbVer = node.LastChild.Value;   

        int newVer = 0;
        if ( Int32.TryParse(tdbVer, out newVer) )
        {
            ClientGlobalDefine.tdbVersion = newVer;
        }

        SetupTDBFilePath();

        for (ClientTDBDefine.ClientTDBPath typeIndex = ClientTDBDefine.ClientTDBPath.Account; typeIndex < ClientTDBDefine.ClientTDBPath.Max;
            typeIndex++)
        {
            List<TDBLoader.TdbFileTypeInfo> list = _tdbManager.GetFileNameByType((uint)typeIndex);

            for (int i = 0; i < list.Count; ++i)
            {
                TDBLoader.TdbFileTypeInfo value = list[i];

                string upperStrPath = value.strFileName.ToUpper();


                if (upperStrPath == null)
                {
                    isFailed = true;
                    continue;
                }

                MemoryStream memStream = null;
                // Example: "Account/Account_Exp" becomes localTDBPath +
                // "Account/Account_Exp.bytes".
                string strPath = localTDBPath + value.strFileName + ".bytes";
                FileStream file = null;
                // When the file is absent, file and memStream stay null, which leads to the
                // failure branch that stops this type.
                if (File.Exists(strPath))
                {
                    file = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                }
                if (file != null)
                {
                    // The whole file is copied into memory and the handle closed before parsing,
                    // so the manager reads from a MemoryStream that starts at position 0.
                    byte[] bytes = new byte[file.Length];
                    file.Read(bytes, 0, (int)file.Length);
                    file.Close();
                    memStream = new MemoryStream(bytes);
                }

                if (memStream != null)
                {
                    memStream.Position = 0;

                    byte nAssert = _tdbManager.LoadTdbFile((uint)typeIndex, memStream, value.dwTableIndex);
                    if (nAssert != TDBLoader.TDBManager.ASSERT_OP_SUCCESS)
                    {
                        // Reports the failing type, table path and the manager's reason text
                        // before the pass is marked failed.
                        RT_ASSERT.Assert( nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
                            string.Format("레코드 배열 번호로 필드 실수 값 가져오기 실패 TdbType : {0}, TableIndex : {1}\r\n이유 : {2}", typeIndex.ToString(), upperStrPath, TDBLoader.TDBManager.GetAssertString(nAssert)));
                        isFailed = true;
                        memStream.Close();
                        break;
                    }
                    memStream.Close();
                }
                else
                {
                    isFailed = true;
                    break;
                }
            }
        }

        // Only isLoaded is set here; DownloadTDB clears isLoading after this method returns.
        if (IsFailed() == false)
        {
            isLoaded = true;            
        }

        tdbLoadCompleteFunc( isLoaded );
    }

#region 레코드 가져오기 정적 메소드

    /// <summary>
    /// Fills stData with the field at the record's array position dwArrayIndex and column
    /// dwColumnIndex, reports any failure code through RT_ASSERT.Assert, and returns whether the
    /// lookup succeeded.
    /// </summary>
    public static bool GetColumnValueByArrayIndex(ref TDBLoader.RECORD_DATA stData,
        ClientTDBDefine.ClientTDBPath eTdbType, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex, UInt32 dwArrayIndex, UInt32 dwColumnIndex)
    {
        byte nAssert = tdbManager.GetTDBTableManager().GetColumnValueByIndex(ref stData,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwArrayIndex, dwColumnIndex);
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("레코드 배열 번호로 필드 값 가져오기 실패 TdbType : {0}, TableIndex : {3}, RecordIndex : {1}, ColumnIndex : {2}\r\n이유 : {4}",
            eTdbType.ToString(), dwArrayIndex, dwColumnIndex, eTableIndex.ToString(), TDBLoader.TDBManager.GetAssertString(nAssert)));
        return nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS;
    }    

    /// <summary>
    /// Integer variant of the position-based lookup; retValue starts at 0, so on failure the caller
    /// gets the assert plus whatever the manager left in it.
    /// </summary>
    public static UInt32 GetColumnIntValueByArrayIndex(
        ClientTDBDefine.ClientTDBPath eTdbType, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex, UInt32 dwArrayIndex, UInt32 dwColumnIndex)
    {
        UInt32 retValue = 0;
        byte nAssert = tdbManager.GetTDBTableManager().GetColumnValueByIndex(ref retValue, 
            (UInt32)eTdbType, (UInt32)eTableIndex, dwArrayIndex, dwColumnIndex);
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("레코드 배열 번호로 필드 정수 값 가여오기 실패 TdbType : {0}, TableIndex : {3}, RecordIndex : {1}, ColumnIndex : {2}\r\n이유 : {4}",
            eTdbType.ToString(), dwArrayIndex, dwColumnIndex, eTableIndex.ToString(), TDBLoader.TDBManager.GetAssertString(nAssert)));
        return retValue;
    }

    /// <summary>
    /// Float variant of the position-based lookup; like the integer version, its result starts at
    /// 0.0f.
    /// </summary>
    public static float GetColumnFloatValueByArrayIndex(
        ClientTDBDefine.ClientTDBPath eTdbType, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex,
        UInt32 dwArrayIndex, UInt32 dwColumnIndex)
    {
        float retValue = 0.0f;
        byte nAssert = tdbManager.GetTDBTableManager().GetColumnValueByIndex(ref retValue,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwArrayIndex, dwColumnIndex);
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("레코드 배열 번호로 필드 실수 값 가져오기 실패 TdbType : {0}, TableIndex : {3}, RecordIndex : {1}, ColumnIndex : {2}\r\n이유 : {4}",
            eTdbType.ToString(), dwArrayIndex, dwColumnIndex, eTableIndex.ToString(), TDBLoader.TDBManager.GetAssertString(nAssert)));

        return retValue;
    }    
    
    /// <summary>
    /// Fetches the raw field, asserts the lookup succeeded, then asserts via CheckStringType that
    /// the field holds a string before returning its StringValue.
    /// </summary>
    public static TDBLoader.StringClass GetColumnStrValueByArrayIndex(
        ClientTDBDefine.ClientTDBPath eTdbType, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex,
        UInt32 dwArrayIndex, UInt32 dwColumnIndex)
    {
        TDBLoader.RECORD_DATA retValue = new TDBLoader.RECORD_DATA();

        byte nAssert = tdbManager.GetTDBTableManager().GetColumnValueByIndex(ref retValue,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwArrayIndex, dwColumnIndex);
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("레코드 배열 번호로 필드 문자열 값 가져오기 실패 TdbType : {0}, TableIndex : {3}, RecordIndex : {1}, ColumnIndex : {2}\r\n이유 : {4}",
            eTdbType.ToString(), dwArrayIndex, dwColumnIndex, eTableIndex.ToString(), TDBLoader.TDBManager.GetAssertString(nAssert)));

        // This second check catches a field that exists but holds a non-string type.
        RT_ASSERT.Assert(TDBLoader.TDBManager.CheckStringType(ref retValue),
            string.Format("레코드 배열 번호로 필드 문자열 값 가져오기 실패 TdbType : {0}, TableIndex : {3}, RecordIndex : {1}, ColumnIndex : {2}\r\n이유 : TDB 필드 데이터 타입이 잘못 됨",
            eTdbType.ToString(), dwArrayIndex, dwColumnIndex, eTableIndex.ToString()));

        return retValue.StringValue;
    }

    /// <summary>
    /// Same as GetColumnValueByArrayIndex, but the record is found by its unique ID rather than by
    /// its position in the table.
    /// </summary>
    public static bool GetColumnValueByUID(ref TDBLoader.RECORD_DATA stData,
        ClientTDBDefine.ClientTDBPath eTdbType, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex, 
        UInt32 dwRecordUID, UInt32 dwColumnIndex)
    {
        byte nAssert = tdbManager.GetTDBTableManager().GetColumnValueByUnique(ref stData,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwRecordUID, dwColumnIndex);
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("레코드 UID 로 필드 값 가져오기 실패 TdbType : {0}, TableIndex : {3}, RecordUID : {1}, ColumnIndex : {2}\r\n이유 : {4}",
            eTdbType.ToString(), dwRecordUID, dwColumnIndex, eTableIndex.ToString(), TDBLoader.TDBManager.GetAssertString(nAssert)));
		return nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS;
    }

    /// <summary>
    /// Integer lookup by UID; failure is asserted and retValue, which starts at 0, is returned.
    /// </summary>
    public static UInt32 GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath eTdbType,
        DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex, UInt32 dwRecordUID, UInt32 dwColumnIndex)
    {
        UInt32 retValue = 0;
        byte nAssert = tdbManager.GetTDBTableManager().GetColumnValueByUnique(ref retValue,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwRecordUID, dwColumnIndex);
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("레코드 UID 로 필드 정수 값 가져오기 실패 TdbType : {0}, TableIndex : {3}, RecordUID : {1}, ColumnIndex : {2}\r\n이유 : {4}",
            eTdbType.ToString(), dwRecordUID, dwColumnIndex, eTableIndex.ToString(), TDBLoader.TDBManager.GetAssertString(nAssert)));

        return retValue;
    }

    //
    // 레코드의 값이 없을 경우 assert하지 않고 false를 리턴하고자 할 때 
    //
    public static UInt32 GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath eTdbType,
        DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex, UInt32 dwRecordUID, UInt32 dwColumnIndex,
        ref bool bResult)
    {
        // bResult starts true and turns false on any non-success code, so the caller can tell a
        // missing value from a stored 0.
        bResult = true;
        UInt32 retValue = 0;
        byte nAssert = tdbManager.GetTDBTableManager().GetColumnValueByUnique(ref retValue,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwRecordUID, dwColumnIndex);
        if( nAssert != TDBLoader.TDBManager.ASSERT_OP_SUCCESS)
            bResult = false;

        return retValue;
    }


    /// <summary>
    /// Float lookup by UID, with a result that starts at 0.0f and an assert on failure.
    /// </summary>
    public static float GetColumnFloatValueByUID(
        ClientTDBDefine.ClientTDBPath eTdbType, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex, 
        UInt32 dwRecordUID, UInt32 dwColumnIndex)
    {
        float retValue =0.0f;
        byte nAssert = tdbManager.GetTDBTableManager().GetColumnValueByUnique(ref retValue,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwRecordUID, dwColumnIndex);
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("레코드 UID 로 필드 실수 값 가져오기 실패 TdbType : {0}, TableIndex : {3}, RecordUID : {1}, ColumnIndex : {2}\r\n이유 : {4}",
            eTdbType.ToString(), dwRecordUID, dwColumnIndex, eTableIndex.ToString(), TDBLoader.TDBManager.GetAssertString(nAssert)));

        return retValue;
    }

    /// <summary>
    /// String lookup by UID, with the same two checks as GetColumnStrValueByArrayIndex: lookup
    /// success, then string type.
    /// </summary>
    public static TDBLoader.StringClass GetColumnStrValueByUID(
        ClientTDBDefine.ClientTDBPath eTdbType, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex,
        UInt32 dwRecordUID, UInt32 dwColumnIndex)
    {
        TDBLoader.RECORD_DATA retValue = new TDBLoader.RECORD_DATA();

        byte nAssert = tdbManager.GetTDBTableManager().GetColumnValueByUnique(ref retValue,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwRecordUID, dwColumnIndex); ;
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("레코드 UID 로 필드 문자열 값 가져오기 실패 TdbType : {0}, TableIndex : {3}, RecordUID : {1}, ColumnIndex : {2}\r\n이유 : {4}",
            eTdbType.ToString(), dwRecordUID, dwColumnIndex, eTableIndex.ToString(), TDBLoader.TDBManager.GetAssertString(nAssert)));

        RT_ASSERT.Assert(TDBLoader.TDBManager.CheckStringType(ref retValue),
            string.Format("레코드 UID 로 필드 문자열 값 가져오기 실패 TdbType : {0}, TableIndex : {3}, RecordUID : {1}, ColumnIndex : {2}\r\n이유 : TDB 필드 데이터 타입이 잘못 됨",
            eTdbType.ToString(), dwRecordUID, dwColumnIndex, eTableIndex.ToString()));

        return retValue.StringValue;
    }


    /// <summary>
    /// Maps an array position to the record's UID; looping dwArrayIndex from 0 to GetRecordCount()
    /// - 1 lets a caller visit every record and then use the UID-based lookups.
    /// </summary>
    public static UInt32 GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath eTdbType,
        DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex, UInt32 dwArrayIndex)
    {
        UInt32 retValue = 0;
        byte nAssert = tdbManager.GetTDBTableManager().GetRecordUniqueByIndex(ref retValue,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwArrayIndex);
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("레코드 배열 번호로 UID 가져오기 실패 TdbType : {0}, TableIndex : {2}, RecordIndex : {1}\r\n이유 : {3}",
            eTdbType.ToString(), dwArrayIndex,eTableIndex.ToString(), TDBLoader.TDBManager.GetAssertString(nAssert)));

        return retValue;
    }

    /// <summary>
    /// The count starts at 0 and the manager fills it; a failure is reported through the assert.
    /// </summary>
    public static UInt32 GetRecordCount(ClientTDBDefine.ClientTDBPath eTdbType,
        DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex)
    {
        UInt32 recordCount = 0;
        byte nAssert = tdbManager.GetTDBTableManager().GetRecordCount(ref recordCount, (UInt32)eTdbType, (UInt32)eTableIndex);
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("TDB 레코드 갯수 가져오기 실패 TdbType : {0}, TableIndex : {1}\r\n이유 : {2}",
            eTdbType.ToString(), eTableIndex.ToString(),TDBLoader.TDBManager.GetAssertString(nAssert)));

        return recordCount;
    }

    /// <summary>
    /// Column count of the record at an array position.
    /// </summary>
    public static UInt32 GetColumnCountByArrayIndex(
        ClientTDBDefine.ClientTDBPath eTdbType, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex, UInt32 dwArrayIndex)
    {
        UInt32 ColumnCount = 0;
        byte nAssert = tdbManager.GetTDBTableManager().GetColumnCountByIndex(ref ColumnCount,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwArrayIndex);
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("TDB 레코드 배열 번호로 필드 갯수 가져오기 실패 TdbType : {0}, TableIndex : {1}, RecordIndex : {2}\r\n이유 : {3}",
            eTdbType.ToString(), eTableIndex.ToString(), dwArrayIndex,TDBLoader.TDBManager.GetAssertString(nAssert)));
        return ColumnCount;
    }

    /// <summary>
    /// Column count of the record found by UID.
    /// </summary>
    public static UInt32 GetColumnCountByUID(ClientTDBDefine.ClientTDBPath eTdbType,
        DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex, UInt32 dwRecordUID)
    {
        UInt32 ColumnCount = 0;
        byte nAssert = tdbManager.GetTDBTableManager().GetColumnCountByUnique(ref ColumnCount,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwRecordUID);
        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("TDB 레코드 UID로 필드 갯수 가져오기 실패 TdbType : {0}, TableIndex : {1}, RecordUID : {2}\r\n이유 : {3}",
            eTdbType.ToString(), eTableIndex.ToString(), dwRecordUID,TDBLoader.TDBManager.GetAssertString(nAssert)));

        return ColumnCount;
    }
       
    /// <summary>
    /// Returns the record object at an array position; the manager writes its status into nAssert,
    /// which is then checked by the assert.
    /// </summary>
    public static TDBLoader.TDBRecordData GetRecordByIndex(
        ClientTDBDefine.ClientTDBPath eTdbType, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex,
        UInt32 dwRecordIndex)
    {
        TDBLoader.TDBRecordData record = null;
        byte nAssert = 0;
        record = tdbManager.GetTDBTableManager().GetRecordDataByIndex(ref nAssert,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwRecordIndex);

        RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
            string.Format("레코드 배열 번호로 가져오기 실패 TdbType : {0}, TableIndex : {2}, RecordIndex : {1}\r\n이유 : {3}",
            eTdbType.ToString(), dwRecordIndex,eTableIndex.ToString(), TDBLoader.TDBManager.GetAssertString(nAssert)));

        return record;
    }

    /// <summary>
    /// Passing assert as false skips the report, so callers can probe for a UID that may not exist;
    /// the record returned is whatever the manager produced, so such callers need to check it.
    /// </summary>
    public static TDBLoader.TDBRecordData GetRecordByUID(
        ClientTDBDefine.ClientTDBPath eTdbType, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG eTableIndex, 
        UInt32 dwRecordUID, bool assert = true)
    {
        TDBLoader.TDBRecordData record = null;
        byte nAssert = 0;
        record = tdbManager.GetTDBTableManager().GetRecordDataByUID(ref nAssert,
            (UInt32)eTdbType, (UInt32)eTableIndex, dwRecordUID);


        if (assert)
        {
            RT_ASSERT.Assert(nAssert == TDBLoader.TDBManager.ASSERT_OP_SUCCESS,
                string.Format("레코드 UID로 가져오기 실패 TdbType : {0}, TableIndex : {2}, RecordUID : {1}\r\n이유 : {3}",
                eTdbType.ToString(), dwRecordUID,eTableIndex.ToString(), TDBLoader.TDBManager.GetAssertString(nAssert)));
        }

        return record;
    }

    /// <summary>
    /// Reads an integer column straight from a record that must be non-null; GetValue's result is
    /// not checked, so the return value stays 0 unless GetValue writes it.
    /// </summary>
    public static UInt32 GetIntColumn(TDBLoader.TDBRecordData record, UInt32 dwColumnIndex)
    {
        uint value = 0;
        record.GetValue(ref value, dwColumnIndex);
        return value;
    }

    /// <summary>
    /// Float counterpart of GetIntColumn, with the same 0 default and an unchecked GetValue result.
    /// </summary>
    public static float GetFloatColumn(TDBLoader.TDBRecordData record, UInt32 dwColumnIndex)
    {
        float value = 0;
        record.GetValue(ref value, dwColumnIndex);
        return value;
    }
#endregion    

    /// <summary>
    /// The override has an empty body, so destroying this component runs no cleanup here.
    /// </summary>
    protected override void OnDestroy()
    {
    }
}
