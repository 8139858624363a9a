/*
 * Patches locally stored asset bundles against a checksum list on the server, driven by a state
 * machine that Update advances every frame. Update first builds the CDN base URL. It then starts
 * the checksum coroutine, which downloads a name/hash/size list, loads the local list from md5.csv
 * or mdzip.csv, and collects every entry whose hash, presence or byte size differs. After the user
 * confirms, either the plain or the zip download coroutine fetches each listed file, writes it
 * under the download path and saves the local list after every file; the zip variant then extracts
 * an archive on a worker thread and deletes the downloaded files. Failures park the machine in
 * Reconnect until Reconnect() restores the saved state, and the UI reads the progress fields
 * through the getters.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

public class AssetBundlePatcher : MonoBehaviour
{
    /// <summary>
    /// The request currently in flight in a download coroutine; it is disposed and set to null
    /// after every file.
    /// </summary>
    private WWW www;
    /// <summary>
    /// CDN base built by MakeDownloadURL, ending in the platform folder; checksum file names and
    /// bundle keys are appended to it with no separator, which is why both constants start with a
    /// slash.
    /// </summary>
    private string downloadURL = "";

    /// <summary>
    /// Phase reported to the UI; GetTotalProgress maps CompareCheckSum to 0 and Complete to 100.
    /// </summary>
    [HideInInspector]
    public ProgressState progressState = ProgressState.CompareCheckSum;

    /// <summary>
    /// Local and remote name of the plain checksum list; if it exists locally and mdzip.csv does
    /// not, the non-zip path is used.
    /// </summary>
    private const string csvFileName = "/md5.csv";
    /// <summary>
    /// Checksum list for the zip path; it is deleted after a successful extraction.
    /// </summary>
    private const string zipFileName = "/mdzip.csv";
    private DownloadState downloadState = DownloadState.ServerInfo;

    /// <summary>
    /// State that Reconnect() restores after a failure.
    /// </summary>
    private DownloadState oldDownloadState;

    /// <summary>
    /// Percent of files finished while downloading, or of entries extracted while unpacking, from 0
    /// to 100.
    /// </summary>
    private float currentProgress = 0;
    /// <summary>
    /// Weighted percent of the file currently downloading; it is reset to 0 each time a file
    /// completes.
    /// </summary>
    private float subProgress = 0;
    private float fileProgress = 0;
    /// <summary>
    /// Share of the whole job that one file represents, 1 divided by the file count; 4 files give
    /// 0.25, so a file at 50% adds 12.5 to subProgress.
    /// </summary>
    private float unitProgress = 0;
    /// <summary>
    /// Files written so far in the current download run.
    /// </summary>
    private int downloadCount = 0;
    /// <summary>
    /// Entries unpacked so far and entries in the archive, both written by ExtractProgress on the
    /// extraction thread.
    /// </summary>
    private int unzipCount = 0;
    private int unzipTotalCount = 0;
    /// <summary>
    /// One row of the server list: the expected hash and byte size of a file; the size feeds both
    /// the download-size estimate and the local size check.
    /// </summary>
    public struct ServerMd5Format
    {
        private string hash;
        private long size;
        public void SetData(string hashVal, long sizeVal)
        {
            hash = hashVal;
            size = sizeVal;
        }

        public long GetSize()
        {
            return size;
        }

        public string GetHash()
        {
            return hash;
        }
    }
   
    /// <summary>
    /// Rows from the server list keyed by relative file name, rebuilt on each checksum download.
    /// </summary>
    private Dictionary<string, ServerMd5Format> serverMd5Dictionary = new Dictionary<string, ServerMd5Format>();
    /// <summary>
    /// Local name-to-hash table loaded from the saved list; it is updated after each successful
    /// file, so a retry does not fetch files already written again.
    /// </summary>
    private Dictionary<string, string> clientMd5Dictionary = new Dictionary<string, string>();
    /// <summary>
    /// Names to download, filled by CompareChecksum; its count is the total the download loops and
    /// GetTotalCount use.
    /// </summary>
    private List<string> differentList = new List<string>();
    private List<string> zipList = new List<string>();

    /// <summary>
    /// Set to true when extraction starts and cleared only by ChangeUnZip, so a caller can detect
    /// the switch to unpacking once.
    /// </summary>
    private bool changeUnZip = false;
    [HideInInspector] public bool updateFail = false;
    /// <summary>
    /// Keeps Update from starting the checksum step again after it has produced a download list;
    /// failures reset it so a retry reruns the check.
    /// </summary>
    private bool checksumDownloadComplete = false;
    /// <summary>
    /// Set once a download run finishes successfully; the move to End happens only the first time.
    /// </summary>
    private bool assetbundleDownloadComplete = false;
    /// <summary>
    /// Keeps the download coroutines that Update starts again every frame from running a second
    /// loop while one is active.
    /// </summary>
    private bool downloading = false;
    private bool serverInfoDownloadComplete = false;
    /// <summary>
    /// Keeps the checksum coroutines that Update starts again every frame from sending a second
    /// request while the first is pending.
    /// </summary>
    private bool startDownload = false;

    /// <summary>
    /// Archive to extract and target folder; the zip coroutine sets both before starting the worker
    /// thread that reads them.
    /// </summary>
    private string zipFilePath;
    private string zipOutputFilePath;


    /// <summary>
    /// Runs every frame. The CheckSum, AssetBundle and AssetBundleZip cases start a new coroutine
    /// on each frame and rely on flags inside the coroutines so that only the first run does any
    /// work. Reconnect and End have no case, so the machine idles in them.
    /// </summary>
    void Update()
    {
        // Client-only mode skips all patching by forcing End before the switch.
        if (ClientGlobalDefine.clientOnly)
            downloadState = DownloadState.End;

        switch (downloadState)
        {
            case DownloadState.ServerInfo:
                // ServerInfo lasts a single frame; it only builds the URL.
                MakeDownloadURL();
                downloadState = DownloadState.CheckSum;
                break;
            case DownloadState.CheckSum:
                if (checksumDownloadComplete == false)
                    StartCoroutine(DownloadChecksum());
                break;
            case DownloadState.AssetBundle:
                if (assetbundleDownloadComplete == false)
                    StartCoroutine(DownloadAssetBundle());
                break;
            case DownloadState.AssetBundleZip:
                if (assetbundleDownloadComplete == false)
                    StartCoroutine(DownloadAssetBundleZip());
                break;
        }
    }

    /// <summary>
    /// For example, in Download with 4 files, after the first file and halfway through the second,
    /// this returns 25 + 12.5 = 37.5. During UnPack, subProgress has already been reset to 0 by the
    /// loop, so only the extraction percent is returned.
    /// </summary>
    public float GetTotalProgress()
    {
        if (progressState == ProgressState.Complete)
            return 100;
        if (progressState == ProgressState.CompareCheckSum)
            return 0;

        return (float)currentProgress + (float)subProgress;
    }

    /// <summary>
    /// During a download this is the request progress from 0 to 1; during extraction
    /// ExtractProgress sets it to a whole percent from 0 to 100.
    /// </summary>
    public float GetFileProgress()
    {
        return fileProgress;
    }

    public int GetDownloadCount()
    {
        return downloadCount;
    }

    public int GetTotalCount()
    {
        return differentList.Count;
    }

    public int GetUnPackCount()
    {
        return unzipCount;
    }

    public int GetUnPackTotalCount()
    {
        return unzipTotalCount;
    }

    public bool GetChangeUnZip()
    {
        return changeUnZip;
    }

    /// <summary>
    /// Acknowledges the switch to unpacking by clearing the flag that GetChangeUnZip reports.
    /// </summary>
    public void ChangeUnZip()
    {
        changeUnZip = false;
    }

    // ======================================================================
    // PUBLIC METHODS
    // ======================================================================

    public bool FindAssetBundleName(string _name)
    {
        // Reads the local checksum table, so it returns false until LoadClientChecksum has filled
        // the table or a download has added the name.
        return clientMd5Dictionary.ContainsKey(_name);
    } // FindAssetBundleName

    // modulc 버전이 올라가면 URL이 바뀌기 때문에...
    public static string GetModuleVersionWebPath()
    {
        // For example, version 1.2.0 gives PhoneData/1.2.0/, so each app version reads its own
        // folder.
        return "PhoneData/" + Application.version + "/";
    }

    /// <summary>
    /// Reads ServerInfo.xml from the download folder into the global server address, name and CDN
    /// fields, then rewrites the file from those globals in every branch. A missing or unreadable
    /// file is recreated from the current globals. It ends by moving the state machine to CheckSum.
    /// </summary>
    void LoadServerInfo()
    {
        string serverInfoPath = ClientGlobalDefine.GetAssetBundlePathToDownloading() + "/ServerInfo.xml";
        if (!File.Exists(serverInfoPath))
        {
            CreateServerInfoFile(serverInfoPath);
        }
        else
        {
            XML_ServerInfo serverInfo = XmlLoader.LoadXml<XML_ServerInfo>(serverInfoPath);
            if (serverInfo == null)
                CreateServerInfoFile(serverInfoPath);
            else
            {
                ClientGlobalDefine.serverIP = serverInfo._ip;
                ClientGlobalDefine.serverName = serverInfo._name;
                ClientGlobalDefine.cdnIP = serverInfo._cdn_ip;

                // 덮어 씌우러 ㄱㄱ 배포 이전 빌드 중복 덮어쓰기
                CreateServerInfoFile(serverInfoPath);
            }
        }

        downloadState = DownloadState.CheckSum;
    }


    /// <summary>
    /// Serializes the current global server fields to XML at filePath.
    /// </summary>
    void CreateServerInfoFile(string filePath)
    {
        XML_ServerInfo serverInfo = new XML_ServerInfo();
        serverInfo._ip = ClientGlobalDefine.serverIP;
        serverInfo._name = ClientGlobalDefine.serverName;
        serverInfo._cdn_ip = ClientGlobalDefine.cdnIP;
        XmlLoader.WriteXml<XML_ServerInfo>(filePath, serverInfo);
    }

    // Retry 를 위한 함수
    public void Reconnect()
    {
        // Update resumes from the saved state. After a failure this is CheckSum, whose flags have
        // been reset, so the list is fetched again.
        downloadState = oldDownloadState;
    }

    void MakeDownloadURL()
    {
        // For example, a CDN host and sub address give host/sub/ plus the platform folder, so the
        // checksum list resolves to host/sub/ios/md5.csv.
        downloadURL = string.Format("{0}/{1}/", ClientGlobalDefine.cdnIP, ClientGlobalDefine.cdnSubAddress);

        // The macOS editor counts as iOS, so editor runs on a Mac fetch the ios bundles.
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            downloadURL += "ios";
        }
        else
        {
            downloadURL += "aos";
        }

        Debug.Log("download url: " + downloadURL);
    }

    // ======================================================================
    // 인덱스(md5.csv)를 다운받고 서버의 데이터와 로컬의 데이터를 비교한 후,
    // 다운받아야 할 리스트를 만듬.
    // ======================================================================
    IEnumerator DownloadChecksum()
    {
        // Repeated starts from Update return at once while the first run waits on its request; the
        // flag is reset on failure so a retry starts fresh.
        if (startDownload == false)
        {
            ISingletonDontDestroy<Main>.Instance.ShowWait();

            // Cleared so that LoadClientChecksum reloads the local list; it skips loading while
            // the table is non-empty.
            clientMd5Dictionary.Clear();

            // The plain path is used only when md5.csv exists and mdzip.csv does not. A first run
            // with neither file, or a zip patch that left mdzip.csv behind, takes the zip path.
            if (File.Exists(ClientGlobalDefine.GetAssetBundlePathToDownloading() + csvFileName) && !File.Exists(ClientGlobalDefine.GetAssetBundlePathToDownloading() + zipFileName))
            {
                ISingletonDontDestroy<Main>.Instance.ShowWait();

                string serverChecksumFilePath = downloadURL + csvFileName;

                ISingletonDontDestroy<Main>.Instance.ShowWait();

                WWW serverMd5List = new WWW(serverChecksumFilePath);
                startDownload = true;

                // Suspends until the request completes; the code after it runs in a later frame.
                yield return serverMd5List;
                // The request must report no error and be complete; anything else leads to the
                // retry dialog.
                if (serverMd5List.error == null && serverMd5List.isDone)
                {
                    if (!checksumDownloadComplete)
                    {

                        long downloadSize = 0;

                        string dataPath = ClientGlobalDefine.GetAssetBundlePathToDownloading();

                        string clientChecksumFilePath = dataPath + csvFileName;

                        LoadServerChecksum(serverMd5List);
                        LoadClientChecksum(clientChecksumFilePath);

                        // Both tables must be loaded first, because the comparison reads them and
                        // fills differentList.
                        downloadSize = CompareChecksum(clientChecksumFilePath);

                        checksumDownloadComplete = true;

                        // When nothing differs, the dialog is skipped and the download state still
                        // runs; the plain loop then finishes at once with 100 percent.
                        if (differentList.Count > 0)
                        {
                            // The size is shown in megabytes with one decimal, so 5,242,880 bytes
                            // shows 5.0. Declining quits the application, and confirming moves on
                            // to the download state.
                            string description = string.Format(Localization.Get("msg_WarningWifi"), (downloadSize / 1048576f).ToString("N1"));
                            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Warning"), description, ClientGameDefine.ApplicationQuit, null, ConfirmDownLoad, null);
                        }
                        else
                            ConfirmDownLoad();
                    }
                }
                else
                {
                    // On a failed request the current state, CheckSum, is saved, and the machine
                    // idles in Reconnect until the dialog's retry calls Reconnect.
                    startDownload = false;
                    oldDownloadState = downloadState;
                    downloadState = DownloadState.Reconnect;

                    ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, "Server", Localization.Get("msg_RetryConnectServer"), ClientGameDefine.ApplicationQuit, null, Reconnect, null);
                }
            }
            else
            {
                // if zip file exit.
                string zipFilePath = downloadURL + zipFileName;

                WWW serverZipList = new WWW(zipFilePath);
                startDownload = true;

                yield return serverZipList;
                
                if (serverZipList.error == null && serverZipList.isDone)
                {
                    if (!checksumDownloadComplete)
                    {

                        long downloadSize = 0;

                        string dataPath = ClientGlobalDefine.GetAssetBundlePathToDownloading();

                        // The local list for this path is mdzip.csv, which the zip download saves
                        // after each file.
                        string clientChecksumFilePath = dataPath + zipFileName;

                        LoadServerChecksum(serverZipList);
                        LoadClientChecksum(clientChecksumFilePath);

                        downloadSize = CompareChecksum(clientChecksumFilePath);

                        checksumDownloadComplete = true;

                        if (differentList.Count > 0)
                        {
                            string description = string.Format(Localization.Get("msg_WarningWifi"), (downloadSize / 1048576f).ToString("N1"));
                            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Warning"), description, ClientGameDefine.ApplicationQuit, null, ConfirmDownLoadZip, null);
                        }
                        else
                            ConfirmDownLoadZip();
                    }
                }
                else
                {
                    startDownload = false;
                    oldDownloadState = downloadState;
                    downloadState = DownloadState.Reconnect;
                    ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, "Server", Localization.Get("msg_RetryConnectServer"), ClientGameDefine.ApplicationQuit, null, Reconnect, null);
                }
            }
            // Runs after whichever request has finished and closes the wait indicator opened at
            // the start.
            ISingletonDontDestroy<Main>.Instance.HideWait();
        }
    }

    void ConfirmDownLoad()
    {
        // Update starts DownloadAssetBundle on the next frame.
        downloadState = DownloadState.AssetBundle;
        LoginPage.ConfirmDownLoad();
    }

    void ConfirmDownLoadZip()
    {
        // Update starts DownloadAssetBundleZip on the next frame.
        downloadState = DownloadState.AssetBundleZip;
        LoginPage.ConfirmDownLoad();
    }

    void LoadServerChecksum(WWW _serverMd5List)
    {
        if (_serverMd5List == null)
            return;

        // Each row is name,hash,size. Reading stops at the first row that does not have exactly
        // three fields, so a blank line ends the list. long.Parse throws on a non-numeric size,
        // and Add throws on a repeated name.
        MemoryStream ms = new MemoryStream(_serverMd5List.bytes);
        StreamReader reader = new StreamReader(ms);

        serverMd5Dictionary.Clear();

        while (!reader.EndOfStream)
        {
            string line = reader.ReadLine();
            string[] tokens = line.Split(',');
            if (tokens.Length != 3)
                break;

            // Names that resolve outside the download folder, such as one containing /../, are
            // dropped, so they never reach differentList or the file writes.
            if (!IsUnderDataPath(ClientGlobalDefine.GetAssetBundlePathToDownloading(), tokens[0]))
                continue;

            ServerMd5Format serverInfo = new ServerMd5Format();
            serverInfo.SetData(tokens[1], long.Parse(tokens[2]));
            serverMd5Dictionary.Add(tokens[0], serverInfo);
        }

        reader.Close();
        ms.Close();
    } // LoadServerChecksum

    /// <summary>
    /// Resolves both paths to absolute form and compares them by prefix. The base gets exactly one
    /// trailing separator, so with base /data a name resolving to /database/x fails while /data/x
    /// passes. An empty base resolves against the current directory, and any exception during
    /// resolution, such as from invalid characters, gives false.
    /// </summary>
    private static bool IsUnderDataPath(string dataPath, string fileName)
    {
        try
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(dataPath) ? "." : dataPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(dataPath + fileName);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Does nothing when the file is missing, which leaves the table empty so that every server
    /// entry is marked for download. Rows may have two or three fields, so lists saved by this
    /// class and rows in server format both load; reading stops at the first other row, and a
    /// repeated name throws.
    /// </summary>
    public void LoadClientChecksum(string _clientChecksumFilePath)
    {
        if (!File.Exists(_clientChecksumFilePath))
            return;

        // client md5 파일이 있으면 -> 이미 로드했으므로 안함.
        if (0 != clientMd5Dictionary.Count)
            return;

        FileStream fs = new FileStream(_clientChecksumFilePath, FileMode.Open);
        StreamReader reader = new StreamReader(fs);

        clientMd5Dictionary.Clear();

        while (!reader.EndOfStream)
        {
            string line = reader.ReadLine();
            string[] tokens = line.Split(',');
            if (tokens.Length < 2 || tokens.Length > 3)
                break;
            clientMd5Dictionary.Add(tokens[0], tokens[1]);
        }

        reader.Close();
        fs.Close();
    } // LoadClientChecksum

    /// <summary>
    /// Marks a server entry for download when the local table lacks it, the hashes differ, the
    /// local list file is missing, the local file is missing, or the local file's byte length
    /// differs from the server size. It returns the sum of the server sizes of the marked entries.
    /// For example, entries of 100, 200 and 300 bytes where the second is absent locally and the
    /// third has a stale hash give 500, with two names listed.
    /// </summary>
    long CompareChecksum(string _clientChecksumFilePath)
    {
        long downloadSize = 0;
        differentList.Clear();

        foreach (string key in serverMd5Dictionary.Keys)
        {
            if (!clientMd5Dictionary.ContainsKey(key))
            {
                differentList.Add(key);
                downloadSize += serverMd5Dictionary[key].GetSize();
            }
            else
            {
                bool different = false;

                string clientHash = clientMd5Dictionary[key];
                string serverHash = serverMd5Dictionary[key].GetHash();

                // Local path of the bundle; the key is appended with no separator, the same way as
                // for download URLs.
                string url = ClientGlobalDefine.GetAssetBundlePathToDownloading() + key;

                // md5님는 데이터가 틀리거나, 
                if (clientHash != serverHash || !File.Exists(_clientChecksumFilePath))
                    different = true;

                // 다운로드해야할 에셋데이틑가 없거나, 클라이언트에 가지고 있는 에셋번들의 
                // 이름과 사이즈가 다르면 다시 다운로드 해야한다.
                if (!different)
                {
                    // 다운로드해야할 에셋데이틑가 없으면,
                    if (!File.Exists(url))
                    {
                        different = true;
                    }
                    // 클라이언트에 가지고 있는 에셋번들의 
                    // 이름과 사이즈가 다르면 다시 다운로드 해야한다.
                    else
                    {
                        FileInfo info = new FileInfo(url);
                        if (info == null)
                        {
                            different = true;
                        }
                        else
                        {
                            long clientSize = info.Length;
                            long serverSize = serverMd5Dictionary[key].GetSize();

                            if (clientSize != serverSize)
                                different = true;
                        }
                    }
                }

                if (different)
                {
                    differentList.Add(key);
                    downloadSize += serverMd5Dictionary[key].GetSize();
                }
            }
        }

        return downloadSize;
    } // CompareChecksum

    /// <summary>
    /// Uses the same per-file loop as DownloadAssetBundle but saves to mdzip.csv. Once every file
    /// is in, it extracts an archive and deletes the downloaded files.
    /// </summary>
    IEnumerator DownloadAssetBundleZip()
    {
        if (!downloading)
        {
            downloading = true;
            progressState = AssetBundlePatcher.ProgressState.Download;
            currentProgress = 0;

            unitProgress = 0;
            // With nothing to fetch, the bar starts full and unitProgress stays 0.
            if (differentList.Count == 0)
                currentProgress = 100;
            else
                unitProgress = 1.0f / (float)differentList.Count;

            downloadCount = 0;

            bool downloadComplete = true;

            foreach (string fileName in differentList)
            {
                string urlFullPath = downloadURL + fileName;
                www = new WWW(urlFullPath);

                // Polls every 50 ms, updating the per-file and weighted progress until the request
                // finishes or reports an error.
                while (!www.isDone)
                {
                    fileProgress = www.progress;
                    subProgress = www.progress * unitProgress * 100;

                    if (www.error != null)
                        break;
                    yield return new WaitForSeconds(0.05f);
                }

                if (www.error == null)
                {
                    string dataPath = ClientGlobalDefine.GetAssetBundlePathToDownloading();
                    string newFilePath = dataPath + fileName;

                    // 다운받을 파일의 이름이 ABC/ABC.unity3d이면,
                    // 폴더(ABC)가 없을수도 있으니까 폴더를 생성해 준다.
                    // 내 폴더가 없으면 다운받아지지 않기 때문에,,
                    string dir = Path.GetDirectoryName(newFilePath);
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    // Any existing file is removed before the new bytes are written in its place.
                    if (File.Exists(newFilePath))
                        File.Delete(newFilePath);

                    try
                    {
                        FileStream newFileStream = new FileStream(newFilePath, FileMode.Create);
                        newFileStream.Seek(0, SeekOrigin.Begin);
                        newFileStream.Write(www.bytes, 0, www.bytes.Length);
                        newFileStream.Close();
                    }
                    catch (IOException exception)
                    {
                        string error = exception.Message;
                        string msg = Localization.Get("msg_FileSaveError") + "\r\n" + error;
                        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Error", msg, ClientGameDefine.ApplicationQuit, null, null, null);
                    }

                    // md5 테이블 업데이트.
                    if (clientMd5Dictionary.ContainsKey(fileName))
                        clientMd5Dictionary[fileName] = serverMd5Dictionary[fileName].GetHash();
                    else
                        clientMd5Dictionary.Add(fileName, serverMd5Dictionary[fileName].GetHash());

                    // Saving after each file means that a retry after a later failure compares
                    // against hashes that already include this file, so it is not downloaded
                    // again.
                    SaveChecksumZip(clientMd5Dictionary);
                }
                else
                {
                    try
                    {
                        // Resets the flags so that after Reconnect returns to CheckSum, Update
                        // reruns DownloadChecksum from the start and rebuilds the download list.
                        downloadComplete = false;
                        downloading = false;
                        checksumDownloadComplete = false;
                        startDownload = false;
                        oldDownloadState = DownloadState.CheckSum;
                        downloadState = DownloadState.Reconnect;

                        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, "Server", Localization.Get("msg_RetryConnectServer"), ClientGameDefine.ApplicationQuit, null, Reconnect, null);

                        if (www.assetBundle != null)
                        {
                            www.assetBundle.Unload(true);
                        }
                        www.Dispose();
                        www = null;
                    }
                    catch
                    {
                        www = null;
                    }

                    // Leaves the loop; the code after it still saves the list but skips extraction
                    // because downloadComplete is false.
                    break;
                }

                try
                {
                    if (www != null)
                    {
                        if (www.assetBundle != null)
                        {
                            www.assetBundle.Unload(true);
                        }
                        www.Dispose();
                        www = null;
                    }
                }
                catch
                {
                    www = null;
                }

                downloadCount++;
                // For example, with 4 files, completing the second sets 50 and drops the in-file
                // part to 0.
                currentProgress = ((float)downloadCount / (float)differentList.Count) * 100;
                subProgress = 0;
            }

            SaveChecksumZip(clientMd5Dictionary);

            currentProgress = 0;

            if (downloadComplete)
            {
                progressState = AssetBundlePatcher.ProgressState.UnPack;

                // zip을 포함하고 있는 파일을 찾아서, 압축을 풀어준다.
                string unZipFileName = string.Empty;

                // Picks the archive by name. Each key containing zip or Zip overwrites the
                // previous match, so the last match the enumeration yields is extracted.
                Dictionary<string, string>.Enumerator iter = clientMd5Dictionary.GetEnumerator();

                while (iter.MoveNext())
                {
                    if (iter.Current.Key.Contains("zip") == false &&
                        iter.Current.Key.Contains("Zip") == false)
                        continue;

                    unZipFileName = iter.Current.Key;
                }

                // Extraction runs on a separate thread so the frame loop keeps going. The
                // coroutine yields each frame until the thread ends, while ExtractProgress updates
                // the shared progress fields from that thread.
                changeUnZip = true;

                zipFilePath = ClientGlobalDefine.GetAssetBundlePathToDownloading() + unZipFileName;
                zipOutputFilePath = ClientGlobalDefine.GetAssetBundlePathToDownloading();

                System.Threading.Thread thread = new System.Threading.Thread(UnZipData);
                thread.Start();

                while (thread.IsAlive)
                {
                    yield return null;
                }

                // The worker stores its exception message here; an empty value means extraction
                // succeeded.
                if (unZipFailedError != string.Empty)
                {
                    string msg = Localization.Get("msg_FileSaveError") + "\r\n" + unZipFailedError;
                    ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Error", msg, ClientGameDefine.ApplicationQuit, null, null, null);
                }
                else
                {
                    // mdzip.csv 지우기
                    FileInfo deleteFileInfo = new FileInfo(string.Format("{0}{1}", ClientGlobalDefine.GetAssetBundlePathToDownloading(), zipFileName));
                    if (deleteFileInfo != null)
                    {
                        if (deleteFileInfo.Exists == true)
                        {
                            deleteFileInfo.Delete();
                        } // if
                    }
                    deleteFileInfo = null; ;

                    // Deletes every file named in the local table, so the downloaded archive and
                    // any other listed files are removed after extraction.
                    Dictionary<string, string>.Enumerator deleteIter = clientMd5Dictionary.GetEnumerator();
                    while (deleteIter.MoveNext())
                    {
                        deleteFileInfo = new FileInfo(string.Format("{0}{1}", ClientGlobalDefine.GetAssetBundlePathToDownloading(), deleteIter.Current.Key));
                        if (deleteFileInfo != null)
                        {
                            if (deleteFileInfo.Exists == true)
                            {
                                deleteFileInfo.Delete();
                            } // if
                        }
                        deleteFileInfo = null;
                    } // while

                    // updateFail is only read here; it decides between Fail and Complete.
                    if (updateFail)
                    {
                        progressState = ProgressState.Fail;
                    }
                    else
                    {
                        progressState = ProgressState.Complete;
                    }

                    // The state moves to End only on the first completion.
                    if (!assetbundleDownloadComplete)
                    {
                        downloadState = DownloadState.End;
                    }

                    assetbundleDownloadComplete = true;
                    downloading = false;
                }
            }
        }
    }

    /// <summary>
    /// Runs on the worker thread. Entries whose names would resolve outside the output folder are
    /// removed from the in-memory archive before ExtractAll, which overwrites existing files
    /// without asking. Any exception is caught and its message stored for the coroutine to report.
    /// </summary>
    void UnZipData()
    {
        try
        {
            unzipCount = 0;

            using (ZipFile zip = new ZipFile(zipFilePath))
            {
                List<ZipEntry> outsideEntries = new List<ZipEntry>();
                foreach (ZipEntry entry in zip)
                {
                    // The leading slash matches how keys are joined to the folder elsewhere:
                    // appended directly with no separator of their own.
                    if (!IsUnderDataPath(zipOutputFilePath, "/" + entry.FileName))
                        outsideEntries.Add(entry);
                }
                foreach (ZipEntry entry in outsideEntries)
                {
                    zip.RemoveEntry(entry);
                }

                zip.ExtractProgress += new System.EventHandler<ExtractProgressEventArgs>(ExtractProgress);
                zip.ExtractAll(zipOutputFilePath, ExtractExistingFileAction.OverwriteSilently);
            }
        }
        catch (Exception exception)
        {
            unZipFailedError = exception.Message;
        }
    }

    /// <summary>
    /// Called from the extraction thread for each progress event. Only byte-count events have a
    /// positive total, so other event kinds leave fileProgress unchanged. An entry counts as
    /// unpacked when its transferred bytes reach its total.
    /// </summary>
    void ExtractProgress(object sender, ExtractProgressEventArgs e)
    {
        if (e.TotalBytesToTransfer > 0)
        {
            fileProgress = Convert.ToInt32(100 * ((float)e.BytesTransferred / (float)e.TotalBytesToTransfer));
            if (e.TotalBytesToTransfer == e.BytesTransferred)
            {
                unzipCount++;
            }
        }

        if (e.EntriesTotal > 0 && unzipCount > 0)
        {
            unzipTotalCount = e.EntriesTotal;
            // For example, 3 of 12 entries unpacked gives 25.
            currentProgress = Convert.ToInt32(100 * ((float)unzipCount / (float)e.EntriesTotal));
        }
    }

    /// <summary>
    /// Downloads each listed file into the download folder and updates md5.csv after every success.
    /// A failed request resets the checksum flags and goes to Reconnect; a full run sets Complete
    /// or Fail and moves the state to End.
    /// </summary>
    IEnumerator DownloadAssetBundle()
    {
        if (!downloading)
        {
            downloading = true;
            progressState = ProgressState.Download;
            currentProgress = 0;

            unitProgress = 0;
            if (differentList.Count == 0)
                currentProgress = 100;
            else
                unitProgress = 1.0f / (float)differentList.Count;

            downloadCount = 0;

            bool downloadComplete = true;
            foreach (string fileName in differentList)
            {
                string urlFullPath = downloadURL + fileName;

                www = new WWW(urlFullPath);

                while (!www.isDone)
                {
                    fileProgress = www.progress;
                    subProgress = www.progress * unitProgress * 100;

                    if (www.error != null)
                        break;

                    yield return new WaitForSeconds(0.05f);
                }

                // Stricter than the zip path: the request must also report full progress before
                // its bytes are saved.
                if (www.error == null && www.isDone && www.progress >= 1.0f)
                {
                    string dataPath = ClientGlobalDefine.GetAssetBundlePathToDownloading();

                    string newFilePath = dataPath + fileName;

                    // 다운받을 파일의 이름이 ABC/ABC.unity3d이면,
                    // 폴더(ABC)가 없을수도 있으니까 폴더를 생성해 준다.
                    // 내 폴더가 없으면 다운받아지지 않기 때문에,,
                    string dir = Path.GetDirectoryName(newFilePath);
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    if (File.Exists(newFilePath))
                        File.Delete(newFilePath);

                    try
                    {
                        FileStream newFileStream = new FileStream(newFilePath, FileMode.Create);

                        newFileStream.Seek(0, SeekOrigin.Begin);

                        newFileStream.Write(www.bytes, 0, www.bytes.Length);
                        newFileStream.Close();
                    }
                    catch (IOException exception)
                    {
                        string error = exception.Message;
                        string msg = Localization.Get("msg_FileSaveError") + "\r\n" + error;
                        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Error", msg, ClientGameDefine.ApplicationQuit, null, null, null);
                    }

                    // md5 테이블 업데이트.
                    if (clientMd5Dictionary.ContainsKey(fileName))
                        clientMd5Dictionary[fileName] = serverMd5Dictionary[fileName].GetHash();
                    else
                        clientMd5Dictionary.Add(fileName, serverMd5Dictionary[fileName].GetHash());

                    SaveChecksum(clientMd5Dictionary);
                }
                else
                {
                    downloadComplete = false;
                    downloading = false;
                    checksumDownloadComplete = false;
                    startDownload = false;
                    oldDownloadState = DownloadState.CheckSum;
                    downloadState = DownloadState.Reconnect;

                    ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, "Server", Localization.Get("msg_RetryConnectServer"), ClientGameDefine.ApplicationQuit, null, Reconnect, null);

                    if (www.assetBundle != null)
                    {
                        www.assetBundle.Unload(true);
                    }

                    www.Dispose();
                    www = null;
                    break;
                }

                if (www.assetBundle != null)
                {
                    www.assetBundle.Unload(true);
                }

                www.Dispose();
                www = null;

                downloadCount++;
                currentProgress = ((float)downloadCount / (float)differentList.Count) * 100;
                subProgress = 0;
            }

            // Set to 100 after the loop, even when the loop ended early.
            currentProgress = 100;

            if (downloadComplete)
            {
                SaveChecksum(clientMd5Dictionary);

                if (updateFail)
                {
                    progressState = ProgressState.Fail;
                }
                else
                {
                    progressState = ProgressState.Complete;
                }

                if (!assetbundleDownloadComplete)
                {
                    downloadState = DownloadState.End;
                }

                assetbundleDownloadComplete = true;
                downloading = false;
            }
        }
    }

    /// <summary>
    /// Overwrites md5.csv with one name,hash line per entry, the two-field form that
    /// LoadClientChecksum accepts.
    /// </summary>
    void SaveChecksum(Dictionary<string, string> files)
    {
        StringBuilder sb = new StringBuilder();

        foreach (KeyValuePair<string, string> pair in files)
        {
            sb.AppendFormat("{0},{1}", pair.Key, pair.Value);
            sb.AppendLine();
        }

        string dataPath = ClientGlobalDefine.GetAssetBundlePathToDownloading();

        string tempFilePath = dataPath + csvFileName;

        FileStream fs = new FileStream(tempFilePath, FileMode.Create);
        StreamWriter writer = new StreamWriter(fs);
        writer.Write(sb.ToString());
        writer.Close();
        fs.Close();
    }

    /// <summary>
    /// Same as SaveChecksum but writes mdzip.csv, the list the zip path reads on the next check.
    /// </summary>
    void SaveChecksumZip(Dictionary<string, string> files)
    {
        StringBuilder sb = new StringBuilder();

        foreach (KeyValuePair<string, string> pair in files)
        {
            sb.AppendFormat("{0},{1}", pair.Key, pair.Value);
            sb.AppendLine();
        }

        string dataPath = ClientGlobalDefine.GetAssetBundlePathToDownloading();

        string tempFilePath = dataPath + zipFileName;

        FileStream fs = new FileStream(tempFilePath, FileMode.Create);
        StreamWriter writer = new StreamWriter(fs);
        writer.Write(sb.ToString());
        writer.Close();
        fs.Close();
    }

    /// <summary>
    /// Message from the extraction thread; the coroutine reads it only after the thread has ended.
    /// </summary>
    private string unZipFailedError = string.Empty;

    /// <summary>
    /// Phase reported through progressState; GetTotalProgress handles CompareCheckSum and Complete
    /// specially and sums the progress fields in every other phase.
    /// </summary>
    public enum ProgressState
    {
        CompareCheckSum,
        Download,
        Complete,
        UnPack,
        End,
        Fail,
    };

    /// <summary>
    /// States Update switches on; Reconnect and End have no case, so nothing starts while in them.
    /// </summary>
    enum DownloadState
    {
        Reconnect,
        ServerInfo,
        CheckSum,
        AssetBundle,
        AssetBundleZip,
        End,
    };
};
