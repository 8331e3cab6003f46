/*
 * Brings the local asset bundle folder up to the server's version chain on a worker thread.
 * CheckUpdate starts the thread, which reads the local Version.txt and fetches the server's copy.
 * The local list must be a prefix of the server list. When the server has extra versions and
 * updating is allowed, each new version's Patch.txt is merged into one PatchList.txt. Its records
 * are then applied from last to first, and each finished record is cut off the file, so an
 * interrupted run resumes where it stopped. The final version list goes to a temp file that
 * replaces Version.txt last, while callers poll IsDone, Error and Progress as the worker thread
 * writes them.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;

public class AssetBundleVersion
{
    /// <summary>
    /// Root folder for downloaded bundles; patch paths are appended to it directly, and
    /// IsInAssetBundlesPath compares resolved paths against it.
    /// </summary>
    public static string mAssetBundlesPath = GameConfig.ApplicationDataPath + "/AssetBundles/";
    /// <summary>
    /// One version name per line, oldest first; the client's list must stay a prefix of the
    /// server's list.
    /// </summary>
    private static string mVersionPath = GameConfig.ApplicationDataPath + "/Version.txt";
    /// <summary>
    /// Holds the new version list while it is written, so Version.txt is replaced only by a
    /// complete file; the constructor finishes an interrupted swap.
    /// </summary>
    private static string mVersionTempPath = GameConfig.ApplicationDataPath + "/Version.temp.txt";
    /// <summary>
    /// Merged pending patch records; while this file exists an update is in progress, and
    /// CheckUpdateThread reuses it instead of building a new one.
    /// </summary>
    private static string mPatchListPath = GameConfig.ApplicationDataPath + "/PatchList.txt";

    /// <summary>
    /// Set by the worker thread on failures that end a retry loop, read through Error by the
    /// polling caller, and cleared only by Reset.
    /// </summary>
    private bool mError;
    public bool Error
    {
        get { return mError; }
    }

    /// <summary>
    /// When false, CheckUpdate only compares versions and reports through IsUpdate without
    /// downloading or deleting anything.
    /// </summary>
    private bool mUpdate;
    public bool Update
    {
        get { return mUpdate; }
    }

    private bool mIsDone;
    public bool IsDone
    {
        get { return mIsDone; }
    }

    /// <summary>
    /// True when the server list is longer than the client list and begins with it.
    /// </summary>
    private bool mIsUpdate;
    public bool IsUpdate
    {
        get { return mIsUpdate; }
    }

    /// <summary>
    /// Fraction from 0 to 1 of mPatchSize already applied, updated after each record in
    /// ExecPatchList.
    /// </summary>
    private float mProgress;
    public float Progress
    {
        get { return mProgress; }
    }

    /// <summary>
    /// Total download size from the PatchList header, summed over every record that is not a
    /// removal.
    /// </summary>
    private int mPatchSize;
    public int PatchSize
    {
        get { return mPatchSize; }
    }

    public static string VersionPath
    {
        get { return mVersionPath;  }
    }

    /// <summary>
    /// ExecPatchList deletes PatchList.txt, then Version.txt, then moves the temp file into place.
    /// If a run stopped after both deletes, only the temp file is left, and this move completes the
    /// swap.
    /// </summary>
    public AssetBundleVersion()
    {
        if (!File.Exists(mPatchListPath) && !File.Exists(mVersionPath) && File.Exists(mVersionTempPath))
        {
            File.Move(mVersionTempPath, mVersionPath);
        }
    }

    /// <summary>
    /// Returns at once, and the result appears later through IsDone or Error. Call Reset before
    /// reusing the object, because nothing here clears flags from an earlier check.
    /// </summary>
    public void CheckUpdate(bool update)
    {
        mUpdate = update;

        // The worker writes plain bool and float fields with no locking, and the caller reads them
        // by polling.
        new System.Threading.Thread(new ThreadStart(this.CheckUpdateThread)) { Name = "CheckUpdateThread" }.Start();
    }

    /// <summary>
    /// Removes every downloaded bundle and version record, so the next CheckUpdate starts from an
    /// empty client list and needs the whole server chain.
    /// </summary>
    public void Clear()
    {
        if (File.Exists(mVersionTempPath))
        {
            File.Delete(mVersionTempPath);
        }

        if (File.Exists(mVersionPath))
        {
            File.Delete(mVersionPath);
        }

        if (File.Exists(mPatchListPath))
        {
            File.Delete(mPatchListPath);
        }

        if (Directory.Exists(mAssetBundlesPath))
        {
            Directory.Delete(mAssetBundlesPath, true);
        }
    }

    /// <summary>
    /// Clears the result flags between checks; mUpdate keeps the value from the last CheckUpdate.
    /// </summary>
    public void Reset()
    {
        mError = false;
        mIsDone = false;
        mIsUpdate = false;
        mProgress = 0;
        mPatchSize = 0;
    }

    private void CheckUpdateThread()
    {
        // A missing Version.txt gives an empty list, which is a prefix of any server list.
        List<string> clientVersionList = GetClientVersionList();

        List<string> serverVersionList = null;
        // GetServerVersionList returns null with mError clear on failures it treats as passing, so
        // this loop asks again. Failures it treats as fatal set mError and end the loop.
        while (!mError && null == serverVersionList)
        {
            serverVersionList = GetServerVersionList();
        }

        if (mError)
        {
            return;
        }

        // Sets mError on a mismatch or mIsUpdate when the server is ahead; when neither is set,
        // the client is already current.
        CompareVersionList(clientVersionList, serverVersionList);

        // The server must be ahead and the caller must allow updates before any file is touched.
        if (mIsUpdate && mUpdate)
        {
            // A PatchList.txt that already exists comes from an interrupted run and already has
            // its finished records cut off, so building it again would redo them.
            if (!File.Exists(mPatchListPath))
            {
                if (!BuildPatchList(clientVersionList, serverVersionList))
                {
                    Debug.LogError("生成补丁文件错误");
                    mError = true;
                    return;
                }
            }

            if (!ExecPatchList())
            {
                Debug.Log("执行补丁文件错误");
                mError = true;
                return;
            }
        }
        // Reached after a successful patch and also when no patch was needed or allowed.
        mIsDone = true;
    }

    /// <summary>
    /// Example: client [1.0, 1.1] against server [1.0, 1.1, 1.2] sets mIsUpdate. Server [1.0, 1.2,
    /// 1.3] sets mError at index 1. Equal lists set neither flag.
    /// </summary>
    private void CompareVersionList(List<string> clientVersionList, List<string> serverVersionList)
    {
        // A client that has more versions than the server cannot be patched forward.
        if (clientVersionList.Count > serverVersionList.Count)
        {
            mError = true;
            return;
        }

        for (int i = 0; i < clientVersionList.Count; i++)
        {
            if (clientVersionList[i] != serverVersionList[i])
            {
                mError = true;
                return;
            }
        }

        if (clientVersionList.Count == serverVersionList.Count)
        {
            return;
        }

        mIsUpdate = true;
    }

    /// <summary>
    /// Every line, blank lines included, becomes one version name in file order.
    /// </summary>
    private List<string> GetClientVersionList()
    {
        List<string> version = new List<string>();
        if (File.Exists(mVersionPath))
        {
            StreamReader versionFile = new StreamReader(mVersionPath);
            if (versionFile == null)
            {
                return version;
            }

            while (!versionFile.EndOfStream)
            {
                version.Add(versionFile.ReadLine());
            }
            versionFile.Close();
        }

        return version;
    }

    /// <summary>
    /// Fetches Version.txt from GameConfig.VersionURL and returns null on any failure; mError tells
    /// the caller whether to retry.
    /// </summary>
    private List<string> GetServerVersionList()
    {
        List<string> version = null;
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GameConfig.VersionURL + "Version.txt");
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response != null)
            {
                // Any other status returns null with mError clear, so the caller asks again.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream netStream = response.GetResponseStream();
                    StreamReader versionFile = new StreamReader(netStream);
                    version = new List<string>();
                    while (!versionFile.EndOfStream)
                    {
                        string curVersion = versionFile.ReadLine();
                        if (curVersion != null)
                        {
                            version.Add(curVersion);
                        }
                    }
                    versionFile.Close();
                    netStream.Close();
                    response.Close();
                }
            }
        }
        catch (WebException e)
        {
            // Connection failure, timeout and an HTTP error status end the update. Other
            // WebException statuses return null with mError clear, so the calling loop retries.
            if (WebExceptionStatus.ConnectFailure == e.Status || WebExceptionStatus.Timeout == e.Status
                || WebExceptionStatus.ProtocolError == e.Status)
            {
                mError = true;
                return null;
            }
            else
            {
                Debug.Log("GetServerVersionList" + e);
                return null;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("GetServerVersionList" + e);
            mError = true;
            return null;
        }

        return version;
    }

    /// <summary>
    /// Uses the same fetch and error rules as GetServerVersionList, for one version's Patch.txt.
    /// </summary>
    private List<string> GetServerPatchList(string url)
    {
        List<string> patchList = null;
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream netStream = response.GetResponseStream();
                    StreamReader versionFile = new StreamReader(netStream);
                    patchList = new List<string>();
                    while (!versionFile.EndOfStream)
                    {
                        string str = versionFile.ReadLine();
                        if (str != null)
                        {
                            patchList.Add(str);
                        }
                    }
                    versionFile.Close();
                    netStream.Close();
                    response.Close();
                }
            }
        }
        catch (WebException e)
        {
            if (WebExceptionStatus.ConnectFailure == e.Status || WebExceptionStatus.Timeout == e.Status
                || WebExceptionStatus.ProtocolError == e.Status)
            {
                mError = true;
                return null;
            }
            else
            {
                Debug.Log("GetServerPatchList" + e);
                return null;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("GetServerPatchList" + e);
            mError = true;
            return null;
        }

        return patchList;
    }

    /// <summary>
    /// Reads the whole body into memory and writes filePath only after every byte has arrived, so
    /// an early disconnect never leaves a partial file in place of the old one. A false result with
    /// mError clear makes the caller retry.
    /// </summary>
    private bool DownLoadAssetBundle(string filePath, string url)
    {
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // Allows 5000 ms for each read on the response stream.
            request.ReadWriteTimeout = 5000;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream webStream = response.GetResponseStream();
                    int length = (int)response.ContentLength;
                    int contentLength = length;
                    byte[] buffer = new byte[response.ContentLength];
                    // Read may return fewer bytes than asked, and the offset length -
                    // contentLength moves forward until ContentLength bytes are in. Example: 1000
                    // bytes arriving as 600 then 400 are stored at offsets 0 and 600.
                    while (0 != contentLength)
                    {
                        int size = webStream.Read(buffer, length - contentLength, contentLength);
                        // Zero means the stream ended before the announced length was reached.
                        if (size <= 0)
                        {
                            Debug.Log("{Version.DownLoadAssetBundle}webStream.Read 0 连接失败 code:" + size);
                            webStream.Close();
                            response.Close();
                            return false;
                        }
                        contentLength -= size;
                    }
                    webStream.Close();
                    response.Close();

                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }

                    // Patch paths may name subfolders that do not exist yet.
                    string pathTmp = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(pathTmp))
                    {
                        Directory.CreateDirectory(pathTmp);
                    }

                    // CreateNew works here because any old file was deleted just above.
                    FileStream script = File.Open(filePath, FileMode.CreateNew);
                    script.Write(buffer, 0, length);
                    script.Close();
                    return true;
                }
            }
        }
        catch (WebException e)
        {
            if (WebExceptionStatus.ConnectFailure == e.Status || WebExceptionStatus.Timeout == e.Status
                || WebExceptionStatus.ProtocolError == e.Status)
            {
                mError = true;
                return false;
            }
            else
            {
                Debug.Log("DownLoadAssetBundle" + e);
                return false;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("DownLoadAssetBundle" + e);
            mError = true;
            return false;
        }
        return false;
    }

    /// <summary>
    /// Resolves both paths so that segments such as .. are applied before comparing. A file must
    /// lie strictly below the bundle root and must not be the root itself, and any path error
    /// counts as outside.
    /// </summary>
    private static bool IsInAssetBundlesPath(string file)
    {
        try
        {
            string basePath = Path.GetFullPath(mAssetBundlesPath);
            string fullPath = Path.GetFullPath(file);
            return fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Merges the Patch.txt of every version the client lacks, oldest first, into one record per
    /// file and writes PatchList.txt. Each Patch.txt starts with '# &lt;version&gt;' followed by
    /// 'op path size' lines. Each merged record gets that version appended, so the file is later
    /// downloaded from that version's folder.
    /// </summary>
    private bool BuildPatchList(List<string> clientVersions, List<string> serverVersions)
    {
        Dictionary<string, string> patchList = new Dictionary<string, string>();

        int needPatchSize = 0;
        for (int i = clientVersions.Count; i < serverVersions.Count; i++)
        {
            List<string> curPatchList = null;
            // Retries until the list arrives or a fatal failure sets mError.
            while (false == mError && null == curPatchList)
            {
                curPatchList = GetServerPatchList(GameConfig.VersionURL + serverVersions[i] + "/Patch.txt");
            }

            if (mError)
            {
                return false;
            }

            if (curPatchList.Count > 0)
            {
                string first = curPatchList[0];
                curPatchList.RemoveAt(0);
                string[] firstSplit = first != null ? first.Split(' ') : null;
                // The header must be exactly '#' plus one token, and that token becomes the
                // download folder of every record from this patch.
                if (firstSplit == null || firstSplit.Length != 2 || firstSplit[0] != "#")
                {
                    mError = true;
                    return false;
                }

                foreach (string second in curPatchList)
                {
                    string[] curSplit = second.Split(' ');
                    // Lines that do not have exactly three space-separated tokens are skipped
                    // without an error.
                    if (curSplit.Length == 3)
                    {
                        // A later version overwrites an earlier record for the same path, so only
                        // the newest operation survives. Example: '+ a.assetbundle 100' in 1.1
                        // followed by '* a.assetbundle 120' in 1.2 leaves '* a.assetbundle 120
                        // 1.2'.
                        if (patchList.ContainsKey(curSplit[1]))
                        {
                            patchList[curSplit[1]] = second + " " + firstSplit[1];
                        }
                        else
                        {
                            string futurama = second + " " + firstSplit[1];
                            patchList.Add(curSplit[1], futurama);
                        }
                    }
                }
            }
        }

        // Never overwrites an existing list, since it may hold the remaining records of an
        // unfinished run.
        if (File.Exists(mPatchListPath))
        {
            Debug.LogError("补丁文件已存在:" + mPatchListPath);
            return false;
        }

        try
        {
            FileStream patchListFile = File.Open(mPatchListPath, FileMode.CreateNew);
            if (patchListFile == null)
            {
                return false;
            }
            StreamWriter patchListContent = new StreamWriter(patchListFile);
            if (patchListContent == null)
            {
                patchListFile.Close();
                return false;
            }

            foreach (var pair in patchList)
            {
                var curSplit = pair.Value.Split(' ');
                // Removals ('-') carry no download size; every other record counts toward the
                // total used for progress.
                if (curSplit.Length == 4 && curSplit[0] != "-")
                {
                    needPatchSize += int.Parse(curSplit[2]);
                }
            }

            string newVersion = string.Empty;
            for (int i = clientVersions.Count; i < serverVersions.Count; i++)
            {
                newVersion += " " + serverVersions[i];
            }

            // Header layout is '# <records> <bytes> <new version count> <versions...>'. Example:
            // three records, 1200 bytes and versions 1.1 and 1.2 give '# 3 1200 2 1.1 1.2'.
            // ExecPatchList checks that the count plus 4 equals the token count.
            patchListContent.WriteLine("# " + patchList.Count + " " + needPatchSize + " " + (serverVersions.Count - clientVersions.Count) + newVersion);

            foreach (var pair in patchList)
            {
                patchListContent.WriteLine(pair.Value);
            }
            patchListContent.Close();
            patchListFile.Close();
        }
        catch (System.Exception e)
        {
            Debug.LogError("BuildPatchList" + e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Applies PatchList.txt one record at a time from the end of the file, then appends the new
    /// versions to Version.txt. Each finished record is cut off the file, so a restart repeats at
    /// most the record that was in progress.
    /// </summary>
    private bool ExecPatchList()
    {
        List<string> serverVersion = new List<string>();
        List<string> patchList = new List<string>();
        int totalSize = 0;

        if (!File.Exists(mPatchListPath))
        {
            Debug.LogError("补丁文件不存在:" + mPatchListPath);
            return false;
        }

        try
        {
            StreamReader patchListFile = new StreamReader(mPatchListPath);
            if (patchListFile == null)
            {
                return false;
            }

            string first = patchListFile.ReadLine();
            string[] firstSplit = first != null ? first.Split(' ') : null;
            // At least one version must be listed, and the version count must match the tokens
            // that follow it (a count of 2 needs 6 tokens).
            if (firstSplit == null || firstSplit[0] != "#" || firstSplit.Length < 5
                || int.Parse(firstSplit[3]) + 4 != firstSplit.Length)
            {
                Debug.LogError("ptachListSplit解析错误");
                patchListFile.Close();
                return false;
            }

            // The header total stays fixed across restarts, while totalSize below counts only the
            // records still in the file, so progress on a resumed run starts where it left off.
            mPatchSize = int.Parse(firstSplit[2]);

            int versionSize = int.Parse(firstSplit[3]);
            for (int i = 0; i < versionSize; i++)
            {
                serverVersion.Add(firstSplit[4 + i]);
            }

            while (!patchListFile.EndOfStream)
            {
                string second = patchListFile.ReadLine();
                // Inserting at the front reverses the order, so processing starts with the last
                // line, matching truncation from the end of the file.
                patchList.Insert(0, second);

                string[] secondSplit = second.Split(' ');
                if (secondSplit.Length == 4 && secondSplit[0] != "-")
                {
                    totalSize += int.Parse(secondSplit[2]);
                }
            }
            patchListFile.Close();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        // Opened once so that SetLength can shrink it after each record.
        FileStream patchListTempFile = File.Open(mPatchListPath, FileMode.Open);
        if (patchListTempFile == null || !patchListTempFile.CanWrite)
        {
            return false;
        }

        long patchListTempFileLenght = patchListTempFile.Length;
        foreach (var pair in patchList)
        {
            var fileSplit = pair.Split(' ');
            // Every record needs an op, a path, a size and a version folder. '-' deletes the local
            // file, while '+' and '*' both download it.
            if (fileSplit.Length != 4 || (fileSplit[0] != "-" && fileSplit[0] != "*" && fileSplit[0] != "+"))
            {
                Debug.LogError("fileSplit解析错误");
                patchListTempFile.Close();
                return false;
            }
            string file = mAssetBundlesPath + fileSplit[1];
            // A path that resolves outside the bundle root stops the whole patch before anything
            // is written for that record.
            if (!IsInAssetBundlesPath(file))
            {
                Debug.LogError("fileSplit解析错误");
                patchListTempFile.Close();
                return false;
            }
            if (fileSplit[0] != "-")
            {
                bool succ = false;
                while (false == mError && false == succ)
                {
                    // The download URL is the server root, then the record's version folder, then
                    // the relative path.
                    succ = DownLoadAssetBundle(file, GameConfig.VersionURL + fileSplit[3] + "/" + fileSplit[1]);
                }

                if (mError)
                {
                    Debug.Log("DownLoadAssetBundle error");
                    patchListTempFile.Close();
                    return false;
                }
            }
            else
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }

            try
            {
                // Byte length of the record as StreamWriter wrote it, in UTF-8 plus the platform
                // newline; a 20-character ASCII record followed by CRLF takes 22 bytes.
                long recordLength = System.Text.Encoding.UTF8.GetByteCount(pair + System.Environment.NewLine);
                // A file shorter than the record means it no longer matches the parsed lines, so
                // the run stops instead of cutting the wrong bytes.
                if (patchListTempFileLenght < recordLength)
                {
                    Debug.Log("删除记录" + patchListTempFileLenght + " " + pair.Length);
                    patchListTempFile.Close();
                    return false;
                }

                patchListTempFileLenght -= recordLength;
                // Cutting the record before moving to the next one is what lets a run resume; the
                // flush pushes the new length to the file.
                patchListTempFile.SetLength(patchListTempFileLenght);
                patchListTempFile.Flush();

                if (fileSplit[0] != "-")
                {
                    totalSize -= int.Parse(fileSplit[2]);
                }

                if (mPatchSize != 0)
                {
                    // Example: mPatchSize 1000 with 400 bytes still pending gives 0.6. A header
                    // total of 0 leaves progress unchanged.
                    mProgress = (float)(mPatchSize - totalSize) / (float)mPatchSize;
                }
                // Gives up the rest of the time slice between records.
                Thread.Sleep(0);
            }
            catch (System.Exception e)
            {
                Debug.LogError("ExecPatchList1" + e);
                patchListTempFile.Close();
                return false;
            }
        }
        patchListTempFile.Close();

        try
        {
            // Replaces a temp file left over from an earlier failure.
            if (File.Exists(mVersionTempPath))
            {
                File.Delete(mVersionTempPath);
            }

            FileStream versionFile = File.Open(mVersionTempPath, FileMode.CreateNew);
            if (versionFile == null)
            {
                return false;
            }
            StreamWriter versionContent = new StreamWriter(versionFile);
            if (versionContent == null)
            {
                versionFile.Close();
                return false;
            }

            // Version.txt is read again here because it has not changed yet; the new versions from
            // the header are written after its lines.
            List<string> clientVersions = GetClientVersionList();
            foreach (var version in clientVersions)
            {
                versionContent.WriteLine(version);
            }

            foreach (var version in serverVersion)
            {
                versionContent.WriteLine(version);
            }
            versionContent.Close();
            versionFile.Close();

            // Order matters: the patch list is deleted first, then the old version file, then the
            // temp file is moved. A stop after both deletes leaves only the temp file, which the
            // constructor moves into place. A stop before them leaves PatchList.txt with only its
            // header, and the next run replays it with no records.
            if (File.Exists(mPatchListPath))
            {
                File.Delete(mPatchListPath);
            }
            if (File.Exists(mVersionPath))
            {
                File.Delete(mVersionPath);
            }
            File.Move(mVersionTempPath, mVersionPath);
        }
        catch (System.Exception e)
        {
            Debug.LogError("ExecPatchList2" + e);
            return false;
        }

        return true;
    }
}
