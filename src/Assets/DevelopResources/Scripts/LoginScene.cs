/*
 * Runs the login scene. Awake sets global publisher flags and the default server URL, and for the
 * QQClient publisher it reads launch arguments into QQBP. StartPatch fetches a patch description,
 * and a coroutine downloads the newer pieces one at a time. It decompresses or unzips them into
 * the patch folder and saves the applied patch in PlayerPrefs. FinishPatch is guarded by
 * _isPatchDone; it loads config data and base asset bundles, then picks a login path for the
 * publisher. Login does nothing until patching is done, and the server list picks, saves and
 * applies a server URL.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using cn.sharesdk.unity3d;
using ICSharpCode.SharpZipLib.Zip;

public class LoginScene : MonoBehaviour
{
    /// <summary>
    /// Only read when isTestArgs is set: a comma-separated list of key=value pairs parsed in place
    /// of the second command-line argument.
    /// </summary>
    [SerializeField]
	public string TestArgs;
	public bool isTestArgs = false;
	
	/// <summary>
	/// Copied into GameManager statics in Awake; Login branches on this field itself rather than on
	/// GameManager.publisher.
	/// </summary>
	public Publisher publisher;
	/// <summary>
	/// When false, StartPatch empties the patch folder and goes straight to FinishPatch without
	/// downloading anything.
	/// </summary>
	public bool isPatch = true;
    /// <summary>
    /// Passed to the server only on the isLoginId path of Login.
    /// </summary>
    public LoginSubType loginSubType;
	/// <summary>
	/// When set, Login sends the given userId directly and skips every publisher-specific branch.
	/// </summary>
	public bool isLoginId;
	
    /// <summary>
    /// Takes priority over every publisher default when Awake picks the server URL.
    /// </summary>
    public bool isLocal = false;
    /// <summary>
    /// For the QQClient publisher, skips launch-argument parsing and the checks that can stop or
    /// quit the app.
    /// </summary>
    public bool isQQTest = false;
    /// <summary>
    /// Makes StartPatch wipe the patch folder and the saved patch record; the reset button sets it
    /// before restarting the patch.
    /// </summary>
    public bool isResetPatch = false;
    public bool isShowServer = false;
    public bool skipGuide = false;		//跳过新手引导
    public bool haveForum = true;		//是否开放论坛
    public bool isYSDK = false;

    public GameObject patchPanel;
    public Text txtProgress;
    public Text txtPatchCount;
    public Text txtPatchInfo;
    public Text txtSpeed;
    public Text txtVersion;
    public Slider patchSlider;
    public SingleUIResponse btnResetPatch;
    public Text txtFool;
    public Text qqOpenTxt;
    public Text qqMsgTxt;
    public GameObject serverGo;
    public ServerItem curServer;
    public GameObject serverListGo;
    public GameObject serverItemPrefabGo;

    /// <summary>
    /// Login ignores calls made within 2 seconds after this time and refuses all calls while it is
    /// -1; the QuaveLor branch sets it when LoginDS succeeds.
    /// </summary>
    public float authTime = 0f;

    /// <summary>
    /// Summed in bytes over the pieces that need downloading, then converted to megabytes in
    /// OnUpdateInfo.
    /// </summary>
    private double _totalDownloadSize = 0;
    /// <summary>
    /// Set when the player declines the size prompt; Login then shows an error instead of logging
    /// in.
    /// </summary>
    private bool _isCancelDownload = false;
    /// <summary>
    /// Reset by StartPatch and set by FinishPatch; it keeps FinishPatch to one call per pass, and
    /// Login returns early until it is set.
    /// </summary>
    private bool _isPatchDone = false;
    /// <summary>
    /// Patch description just downloaded from the server; DoPatchPiece appends zip pieces to its
    /// zipPieceList.
    /// </summary>
    private PatchInfo _patchInfo;
    /// <summary>
    /// Last applied patch, restored from PlayerPrefs, or null when none is stored; a null value
    /// makes every piece count as new.
    /// </summary>
    private PatchInfo _oldPatchInfo;

    private UIScriptBase _loginCav;
    /// <summary>
    /// Set in Awake and returned by getInstance.
    /// </summary>
    private static LoginScene instance = null;

    public static LoginScene getInstance()
    {
        return instance;
    }

    //---------------------------------------------------------------------
    void Awake()
    {
        instance = this;
        _isPatchDone = false;
        // Stops the device screen from sleeping during patch download and login.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        GameManager gm = GameManager.getInstance();
        GameManager.InitLanguage();
        ConfigDataModel cfgModel = ConfigDataModel.getInstance();
        //加载配表中的AB清单配置
        cfgModel.InitAssetData();

        GameManager.isIOS = false;
        GameManager.publisher = publisher;
        GameManager.publisherLua = (int)publisher;
        GameManager.isSkipGuide = skipGuide;
        GameManager.haveForum = haveForum;
        GameManager.isYSDK = isYSDK;

        AudioManager audioManager = AudioManager.GetInstance();
        audioManager.InitSFXPool();
        audioManager.PlayBgm("bgm_main");

        GameManager.isCheat = false;


        // The local URL wins over publisher defaults; only the final default branch passes a
        // separate IP value.
        if (isLocal)
        {
            HttpClient.getInstance().SetServerUrl(GlobalConstant.SERVER_LOCAL, string.Empty);
        }
        else if (GameManager.publisher == Publisher.QQClient)
        {
            HttpClient.getInstance().SetServerUrl(GlobalConstant.SERVER_DEFAULT_QQ, string.Empty);
        }
        else if (GameManager.publisher == Publisher.TMGP)
        {
            HttpClient.getInstance().SetServerUrl(GlobalConstant.SERVER_DEFAULT_TMGP, string.Empty);
        }
        else
        {
            HttpClient.getInstance().SetServerUrl(GlobalConstant.SERVER_DEFAULT, GlobalConstant.SERVER_DEFAULT_IP);
        }
        // The server selector is shown when isShowServer is set or the publisher is Mi or NoSDK.
        if (null != serverGo)
        {
            if (isShowServer || GameManager.publisher == Publisher.Mi || GameManager.publisher == Publisher.NoSDK)
            {
                serverGo.SetActive(true);
            }
            else
            {
                serverGo.SetActive(false);
            }
        }

        // Launch arguments look like "ID=a,Key=b,PROCPARA=c", which sets openId "a", openKey "b"
        // and procpara "c"; unknown keys are ignored.
        if (GameManager.publisher == Publisher.QQClient)
        {
            string[] argument = Environment.GetCommandLineArgs();
            QQBP.QQClientEnterInfo info = new QQBP.QQClientEnterInfo();
            if (!isQQTest)
            {
                string[] sArguments;
                if(isTestArgs)
                {
                    sArguments = TestArgs.Split(new char[] {','});
                }
                else
                {
                    // Without an ID argument an error dialog is shown and Awake returns early, so
                    // the panel hiding and the reset button wiring at the end of Awake never run.
                    if (argument.Length < 2 || !argument[1].Contains("ID="))
                    {
                        string tips = ConfigDataModel.getInstance().GetBpWordById("mission_tip_8");
                        MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg("请从QQ大厅进入！",tips, delegate
                        {
                        });
                        GameManager.DynamicWin.ShowServerModule(errorArg);
                        return;
                    }
                    sArguments = argument[1].Split(new char[] { ',' });
                }
                foreach (string data in sArguments)
                {
                    string[] values = data.Split(new char[] { '=' });
                    if (values[0] == "ID")
                    {
                        info.openId = values[1];
                    }
                    else if (values[0] == "Key")
                    {
                        info.openKey = values[1];
                    }
                    else if (values[0] == "PROCPARA")
                    {
                        info.procpara = values[1].ToString();
                    }
                }
                QQBP.getInstance().OpenInfo = info;
                // When OpenValible rejects the parsed values the app quits; otherwise they are
                // also saved to PlayerPrefs.
                if (!info.OpenValible())
                {
                    Application.Quit();
                    return;
                }
                PlayerPrefs.SetString("OpenId", QQBP.getInstance().OpenInfo.openId);
                PlayerPrefs.SetString("OpenKey", QQBP.getInstance().OpenInfo.openKey);
                PlayerPrefs.SetString("Process", QQBP.getInstance().OpenInfo.procpara);
                PlayerPrefs.Save();

            }
        }

        patchPanel.Visible(false);
        btnResetPatch.AddEvent(OnBtnResetPatchClick);
    }

    /// <summary>
    /// Creates the local folders the game writes to; Directory.CreateDirectory does nothing for
    /// folders that already exist.
    /// </summary>
    void Start()
    {
        BpBridge bridge = BpBridge.getInstance();
        bridge.Init();

        Message_Game.SendGamePrewarm();
        Directory.CreateDirectory(GlobalConstant.PATCH_FILE_FOLDER);
        Directory.CreateDirectory(GlobalConstant.SCREENSHOT_FOLDER);
        Directory.CreateDirectory(GlobalConstant.HEAD_PIC_FOLDER);
        Directory.CreateDirectory(GlobalConstant.NOTICE_PIC_FOLDER);
        Directory.CreateDirectory(GlobalConstant.ACTIVITY_PIC_FOLDER);
        Directory.CreateDirectory(GlobalConstant.FLAGS_FOLDER);
		Directory.CreateDirectory(GlobalConstant.SHARE_BG_FOLDER);

        if (GameManager.publisher == Publisher.QuaveLor)
        {
            AudioManager.GetInstance().InitAudioStatus(true);
        }

        // With no network it only shows an error dialog; the scene keeps running.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            string tips = ConfigDataModel.getInstance().GetBpWordById("disconnect_tip");
            MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg(tips, null);
            GameManager.DynamicWin.ShowServerModule(errorArg);
        }
    }

    void OnDestroy()
    {
        if (Singleton.IsCreatedInstance("AudioManager"))
        {
            AudioManager.GetInstance().StopAllCoroutines();
        }
    }

    /// <summary>
    /// Starts a patch pass; with patching on, the work continues in the OnUpdateInfo callback once
    /// the description XML arrives.
    /// </summary>
    public void StartPatch()
    {
        _isPatchDone = false;
        if (!isPatch)
        {
            string[] files = System.IO.Directory.GetFileSystemEntries(GlobalConstant.PATCH_FILE_FOLDER);
            foreach (string file in files)
            {
                BpUtil.DeleteFile(file);
            }
            patchPanel.SetActive(false);
            txtVersion.text = GlobalConstant.CLIENT_VER + ".0";
            if (!_isPatchDone)
            {
                FinishPatch();
            }
        }
        else
        {
            if (isResetPatch)
            {
                string[] files = System.IO.Directory.GetFileSystemEntries(GlobalConstant.PATCH_FILE_FOLDER);
                foreach (string file in files)
                {
                    BpUtil.DeleteFile(file);
                }
                PlayerPrefs.DeleteKey(GlobalConstant.PLAY_PREF_PATCH);
            }
            txtProgress.text = "0%";
            patchSlider.value = 0;
            txtSpeed.text = "0KB/s";

            // The version label is CLIENT_VER plus the saved versionCode: with CLIENT_VER "1.0"
            // and versionCode 7 it shows "1.0.7", and with no saved patch it shows "1.0.0".
            string oldPatchInfoStr = PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_PATCH);
            if (!string.IsNullOrEmpty(oldPatchInfoStr))
            {
                _oldPatchInfo = new PatchInfo();
                _oldPatchInfo.InitWithStr(oldPatchInfoStr);
                txtVersion.text = GlobalConstant.CLIENT_VER + "." + _oldPatchInfo.versionCode;
            }
            else
            {
                _oldPatchInfo = null;
                txtVersion.text = GlobalConstant.CLIENT_VER + ".0";
            }
            string url = GlobalConstant.PATCH_UPDATE_URL;
            // GameManager.patchRandom is appended as the query string, so the request URL changes
            // with that value.
            url += "?" + GameManager.patchRandom;
            HttpClient.getInstance().DownloadXml(url, OnUpdateInfo);
        }
    }

    public delegate void onUpdateInfo(string text);
    /// <summary>
    /// Callback for DownloadXml. It parses the patch description, applies any clean request, sums
    /// the download size, and either asks the player or starts downloading.
    /// </summary>
    public void OnUpdateInfo(string text)
    {
        SecurityElement xmlElem = XmlUtil.readXmlStr(text);
        _patchInfo = new PatchInfo();
        _patchInfo.initWithXml(xmlElem);

        int cleanCode = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_PATCH_CLEAN);
        // GetInt returns 0 when no clean code is stored. A server clean value of 1 wipes the
        // folder once and stores 1, so the next run sees 1 > 1 as false and keeps the files.
        if (_patchInfo.clean > cleanCode)
        {
            string[] files = System.IO.Directory.GetFileSystemEntries(GlobalConstant.PATCH_FILE_FOLDER);
            foreach (string file in files)
            {
                Debug.Log("clean file=" + file);
                BpUtil.DeleteFile(file);
            }
            PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_PATCH_CLEAN, _patchInfo.clean);
            PlayerPrefs.Save();
        }

        _totalDownloadSize = 0;
        int ppCount = _patchInfo.pieceList.Count;
        // Counts only pieces that are new compared with _oldPatchInfo, so the size reflects what
        // will actually be fetched.
        for (int i = 0; i < ppCount; i++)
        {
            txtPatchCount.text = (i + 1) + "/" + ppCount;
            PatchPieceInfo pp = _patchInfo.pieceList[i];
            if (_oldPatchInfo == null || _oldPatchInfo.CheckPPVersionIsNew(pp))
            {
                _totalDownloadSize += pp.fileSize;
            }
        }

        // Bytes become megabytes: for example 3,145,728 bytes gives 3.0, which is above 2 and
        // shows the prompt unless the device is on a local area network.
        _totalDownloadSize = _totalDownloadSize / 1024 / 1024;
        if (_totalDownloadSize > 2 && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            string downloadCaption = String.Format(ConfigDataModel.getInstance().GetBpWordById("tip_wifi"), _totalDownloadSize);
            // Confirming continues to DownloadPatchPiece, which closes this dialog itself.
            // Declining sets _isCancelDownload and closes the dialog, so no download starts.
            LuaCavManager.PushCavNodeInRace(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(downloadCaption, () =>
            {
                DownloadPatchPiece();
            }, () =>
            {
                _isCancelDownload = true;
                LuaCavManager.PopCavNodeInRace();
            }));
        }
        else
        {
            DownloadPatchPiece();
        }
    }

    /// <summary>
    /// Pops the top dialog first so a confirm dialog from OnUpdateInfo closes. The panel opens with
    /// a scale-in tween only when there is something to download.
    /// </summary>
    void DownloadPatchPiece()
    {
        LuaCavManager.PopCavNodeInRace();

        if (_totalDownloadSize > 0)
        {
            txtPatchInfo.text = ExtensionFunction.GetLanguage("download_tip");
            patchPanel.SetActive(true);
            patchPanel.transform.localScale = Vector3.zero;
            patchPanel.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }
        // An empty piece list skips the coroutine and finishes the patch at once.
        if (_patchInfo.pieceList.Count > 0)
        {
            StartCoroutine(DoPatchPiece(_patchInfo.pieceList));
        }
        else
        {
            patchPanel.SetActive(false);
            if (!_isPatchDone)
            {
                FinishPatch();
            }
        }
    }

    /// <summary>
    /// Handles the pieces in list order, waiting each frame until a download settles. It stops at
    /// the first failure, then extracts any zip pieces and finishes the patch or reports failure.
    /// </summary>
    IEnumerator DoPatchPiece(List<PatchPieceInfo> list)
    {
        bool isSuccess = true;
        int ppCount = list.Count;
        for (int i = 0; i < ppCount; i++)
        {
            txtPatchCount.text = (i + 1) + "/" + ppCount;
            PatchPieceInfo pp = list[i];
            // versionCode -1 means the piece is removed: "ui.lzma" deletes "ui.assetbundle". Only
            // the text before the first dot is kept, so "a.b.c" maps to "a.assetbundle".
            if (pp.versionCode == -1)
            {
                string[] fileNameSplits = pp.fileName.Split('.');
                string dstFile = GlobalConstant.PATCH_FILE_FOLDER + fileNameSplits[0] + ".assetbundle";
                BpUtil.DeleteFile(dstFile);
                pp.opResult = PatchPieceOPResult.SUCCESS;
            }
            else if (_oldPatchInfo == null || _oldPatchInfo.CheckPPVersionIsNew(pp))
            {
                // OnPatchPieceDL moves opResult off ING when the download completes or fails;
                // until then the coroutine yields one frame per check.
                HttpClient.getInstance().Download(pp, OnPatchPieceDL);
                while (pp.opResult == PatchPieceOPResult.ING)
                {
                    yield return 0;
                }
                // The error shows the piece id and result code, and closing it hides the panel;
                // the loop stops, so later pieces are not downloaded.
                if (pp.opResult != PatchPieceOPResult.SUCCESS)
                {
                    isSuccess = false;

                    string failTips = ExtensionFunction.GetLanguage("fix_patch_tip");
                    string detailTips = failTips + "\nerror(" + pp.patchPieceId +
                        "_" + pp.opResult + ")";
                    MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg(detailTips, () => 
                    {
                        HidePatchPanel();
                    });
                    GameManager.DynamicWin.ShowServerModule(errorArg);
                    break;
                }
            }
        }

        // zipPieceList is filled by OnPatchPieceDL during downloading. The frame waits let the
        // unzip label show before the extraction work starts.
        if (_patchInfo.zipPieceList.Count > 0)
        {
            yield return new WaitForEndOfFrame();
            txtPatchInfo.text = ExtensionFunction.GetLanguage("unzip_tip");
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame(); //关键代码，有时出错为了给它休息会
        }
        for (int i = 0; i < _patchInfo.zipPieceList.Count; i++)
        {
            PatchPieceInfo pp = _patchInfo.zipPieceList[i];
            string zipFile = GlobalConstant.PATCH_FILE_FOLDER + pp.fileName;
            ZipEntry zip = null;
            // Progress is entries read over zipFileCount: the 3rd of 12 entries gives 25%. Each
            // entry yields one frame so the bar can redraw.
            ZipInputStream s = new ZipInputStream(File.OpenRead(zipFile));
            int index = 0;
            while ((zip = s.GetNextEntry()) != null)
            {
                // Entries whose resolved path falls outside the patch folder still count toward
                // progress but are not written.
                if (IsInsideFolder(GlobalConstant.PATCH_FILE_FOLDER, zip.Name))
                {
                    BpUtil.UnzipFile(zip, s, GlobalConstant.PATCH_FILE_FOLDER);
                }
                index++;
                int temp = (int)(((float)index / (float)pp.zipFileCount) * 100);
                txtProgress.text = temp + "%";
                patchSlider.value = temp;
                yield return new WaitForEndOfFrame();
            }
            s.Close();
            // The archive is deleted once all of its entries have been read.
            BpUtil.DeleteFile(zipFile);
        }

        // The saved string becomes _oldPatchInfo on the next StartPatch, so pieces applied here
        // are not downloaded again.
        if (isSuccess)
        {
            //All done! Success!
            txtPatchInfo.text = ExtensionFunction.GetLanguage("update_success");
            if (!_isPatchDone)
            {
                FinishPatch();
            }
            PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_PATCH, _patchInfo.ToString());
            _oldPatchInfo = _patchInfo;
            txtVersion.text = GlobalConstant.CLIENT_VER + "." + _oldPatchInfo.versionCode;
        }
        else
        {
            FailPatch();
        }
    }

    public delegate void onPatchPieceDL(float progress, int speed, PatchPieceInfo pp);
    /// <summary>
    /// progress is 1.0 for a finished download, -1 for a download failure, -3 for an MD5 failure,
    /// and otherwise a fraction in progress with speed in KB/s.
    /// </summary>
    public void OnPatchPieceDL(float progress, int speed, PatchPieceInfo pp)
    {
        if (progress == 1.0f)
        {
            // Zip pieces are only queued here for DoPatchPiece to extract later. Other pieces are
            // LZMA-decompressed into "<name>.assetbundle", and the source is deleted whether or
            // not decompression works.
            if (pp.fileName.EndsWith(".zip"))
            {
                _patchInfo.zipPieceList.Add(pp);
                pp.opResult = PatchPieceOPResult.SUCCESS;
            }
            else
            {
                string[] fileNameSplits = pp.fileName.Split('.');
                string srcFile = GlobalConstant.PATCH_FILE_FOLDER + pp.fileName;
                string dstFile = GlobalConstant.PATCH_FILE_FOLDER + fileNameSplits[0] + ".assetbundle";
                BpUtil.DeleteFile(dstFile);

                bool isDecompressSuc = BpUtil.DecompressFileLZMA(srcFile, dstFile);
                BpUtil.DeleteFile(srcFile);
                if (isDecompressSuc)
                {
                    pp.opResult = PatchPieceOPResult.SUCCESS;
                }
                else
                {
                    pp.opResult = PatchPieceOPResult.DECOMPRESS_FAIL;
                }
            }
            txtProgress.text = (int)(progress * 100) + "%";
            patchSlider.value = (int)(progress * 100);

            txtSpeed.text = "0KB/s";
        }
        else if (progress == -1)
        {
            pp.opResult = PatchPieceOPResult.DOWNLOAD_FAIL;
            txtSpeed.text = "0KB/s";
        }
        else if (progress == -3)
        {
            pp.opResult = PatchPieceOPResult.MD5_FAIL;
            txtSpeed.text = "0KB/s";
        }
        else
        {
            txtProgress.text = (int)(progress * 100) + "%";
            patchSlider.value = (int)(progress * 100);

            txtSpeed.text = speed + "KB/s";
        }
    }


    private void FailPatch()
    {
    }

    /// <summary>
    /// Resolves the entry under the folder and checks the prefix. For folder "/p", "ui/a" becomes
    /// "/p/ui/a" (inside) and "../x" becomes "/x" (outside). The added trailing separator stops
    /// "/p2/..." from matching "/p".
    /// </summary>
    private static bool IsInsideFolder(string folder, string entryName)
    {
        string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            baseFull += Path.DirectorySeparatorChar;
        }
        string target = Path.GetFullPath(Path.Combine(baseFull, entryName));
        return target.StartsWith(baseFull, StringComparison.Ordinal);
    }

    /// <summary>
    /// Scales the panel down over half a second and deactivates it only when the tween completes.
    /// </summary>
    void HidePatchPanel()
    {
        patchPanel.transform.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(()=>
        {
            patchPanel.SetActive(false);
        });
    }

    /// <summary>
    /// Loads config data and base asset bundles before any login path runs, then marks the patch
    /// done so Login stops returning early. QQBP.QQLogin is called for every publisher.
    /// </summary>
    void FinishPatch()
    {
        ConfigDataModel.getInstance().initData();
        GameAssetManager.getInstance().LoadBaseAB();

        _isPatchDone = true;


        QQBP.QQLogin();
        HidePatchPanel();
        if (GameManager.publisher == Publisher.APPSTORE_BP)
        {
            ShareBP bridge = ShareBP.getInstance();
            // The stored auth type is read as an int and cast to PlatformType; GetInt returns 0
            // when nothing is stored.
            PlatformType authType = (PlatformType)PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_AUTH_TYPE);
            bridge.JokerRefreshToken(authType);
        }
        else if (GameManager.publisher == Publisher.TMGP)
        {
            // An authed TMGP session logs in again with the stored sub type; otherwise the login
            // UI is shown.
            bool authed = BpBridge.getInstance().IsAuthed();
            if (authed)
            {
                int subType =
                    PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_AUTH_TYPE);
                Login(string.Empty, subType);
            }
            else
            {
                GenLoginCav();
            }
        }
        else if (GameManager.publisher == Publisher.QuaveLor)
        {
            if (GameManager.isYSDK)
            {
                GenLoginCav();
            }
            else
            {
                GameManager.getInstance().ShowUITip(ExtensionFunction.GetLanguage("qq_login"));
                BpBridge.getInstance().LoginDS(1);
            }
        }
        else if(GameManager.publisher == Publisher.QQClient)
        {
        }
        else
        {
            GenLoginCav();
        }
    }

    /// <summary>
    /// Ignored while the patch panel is visible. Confirming sets isResetPatch and runs StartPatch
    /// again, which clears the saved patch and downloads everything.
    /// </summary>
    void OnBtnResetPatchClick()
    {
        if (patchPanel.activeSelf)
        {
            return;
        }
        LuaCavManager.PushCavNodeInRace(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(ExtensionFunction.GetLanguage("redownload_tip"), ()=>
        {
            isResetPatch = true;
            StartPatch();
            LuaCavManager.PopCavNodeInRace();
        }, ()=>
        {
            LuaCavManager.PopCavNodeInRace();
        }));
    }

    /// <summary>
    /// Does nothing when no "Offset" object exists. The login view is loaded and parented once,
    /// then only made visible on later calls.
    /// </summary>
    public void GenLoginCav()
    {
        GameObject offsetGo = GameObject.Find("Offset");
        if (offsetGo)
        {
            if (_loginCav == null)
            {
                _loginCav = LuaCavManager.LoadUIPrefab(UIRootType.LoginView, true).csharpScript;
                _loginCav.transform.SetRectParentFrame(offsetGo.transform, true);
            }
            _loginCav.Visible = true;
        }
    }

    /// <summary>
    /// Maps the platform to a LoginSubType for Login; any other platform, or a false flag, shows
    /// the login UI instead.
    /// </summary>
    public void AutoLogin(bool flag, PlatformType authType)
    {
        if (flag)
        {
            GameManager.getInstance().ShowUITip(ExtensionFunction.GetLanguage("qq_login"));
            if (authType == PlatformType.QQ)
            {
                Login(string.Empty, (int)LoginSubType.Qq);
            }
            else if (authType == PlatformType.WeChat)
            {
                Login(string.Empty, (int)LoginSubType.Wechat);
            }
            else if (authType == PlatformType.SinaWeibo)
            {
                Login(string.Empty, (int)LoginSubType.Weibo);
            }
            else
            {
                GenLoginCav();
            }
        }
        else
        {
            GenLoginCav();
        }
    }
    //----------------------------------------------------------------------------
    public void Login(string userId, int loginSubType = 0)
    {
        // When the server list is open, the first login attempt only closes it.
        if (null != serverListGo && serverListGo.activeSelf)
        {
            HideServerList();
            return;
        }
        if (_isCancelDownload)
        {
            MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg("tip_patch_error",
                GameManager.ReconnectServer);
            GameManager.DynamicWin.ShowServerModule(errorArg);
            return;
        }


        if (!_isPatchDone)
        {
            return;
        }
        else if (Time.time > 2f && (Time.time - this.authTime < 2f))
        {
            return;
        }
        else if (this.authTime == -1f)
        {
            return;
        }
        else if (isLoginId)
        {
            Message_Login.SendRoleLoginMessage(userId, string.Empty, true, this.loginSubType);
        }
        else if (publisher == Publisher.Mi)
        {
        }
        else if (publisher == Publisher.CM10086)
        {
            // Falls back to the device UUID when no IMSI is available.
            string imsi = BpBridge.getInstance().GetIMSI();
            if (string.IsNullOrEmpty(imsi))
            {
                imsi = BpBridge.getInstance().GetUUID();
            }
            Message_Login.SendRoleLoginMessage(imsi, string.Empty, true);
        }
        else if(publisher == Publisher.QQClient)
        {
            QQBP.getInstance().SendUserInfoMsg();
        }
        else if(publisher == Publisher.APPSTORE_BP)
        {
        }
        else if (publisher == Publisher.TMGP)
        {
            BpBridge bridge = BpBridge.getInstance();
            bridge.LoginYSDK(loginSubType);
        }
        else if(publisher == Publisher.QuaveLor)
        {
            bool login = BpBridge.getInstance().LoginDS(loginSubType);
            if (login)
            {
                authTime = Time.time;
            }
        }
        else
        {
            Message_Login.SendRoleLoginMessage(userId, string.Empty, true);
        }
    }

    /// <summary>
    /// With a saved server id, the matching entry is chosen. With none saved (GetInt gives 0), the
    /// first default entry is chosen if no login id is saved, otherwise the first non-default one.
    /// If nothing matches, the first entry is used.
    /// </summary>
    public void UpdateServerList(List<ServerInfo> serverList)
    {
        int last_serverId = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER);
        string last_loginId = PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_LOGIN_UID);
        bool isChoosed = false;
        for (int i = 0; i < serverList.Count; i++)
        {
            ServerInfo serverInfo = serverList[i];
            if (last_serverId == 0)
            {
                if (string.IsNullOrEmpty(last_loginId))
                {
                    if (serverInfo.isDefault)
                    {
                        ChooseServer(serverInfo);
                        isChoosed = true;
                        break;
                    }
                }else
                {
                    if(!serverInfo.isDefault)
                    {
                        ChooseServer(serverInfo);
                        isChoosed = true;
                        break;
                    }
                }
            }
            else if (last_serverId == serverInfo.serverId)
            {
                ChooseServer(serverInfo);
                isChoosed = true;
                break;
            }
        }
        if (!isChoosed && serverList.Count > 0)
        {
            ChooseServer(serverList[0]);
        }


        // Views are synced for every publisher except QQClient, which also skips the display
        // update in ChooseServer.
        if (publisher != Publisher.QQClient)
        {
            uGUIPlayTool.SyncDynamicScrList<ServerItem, ServerInfo>(serverItemList, serverList, serverItemPrefabGo, null);
        }
    }

    /// <summary>
    /// ServerItem views reused across calls by SyncDynamicScrList.
    /// </summary>
    List<ServerItem> serverItemList = new List<ServerItem>();

    /// <summary>
    /// Points HttpClient at the server and saves its id, which UpdateServerList uses on the next
    /// run.
    /// </summary>
    public void ChooseServer(ServerInfo serverInfo)
    {
        if (publisher != Publisher.QQClient)
        {
            curServer.ShowCurServer(serverInfo);
            HideServerList();
        }
        HttpClient.getInstance().SetServerUrl(serverInfo.serverUrl, serverInfo.serverUrlIp);
        PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_SERVER, serverInfo.serverId);
        PlayerPrefs.Save();
    }

    public void ShowServerList()
    {
        serverListGo.SetActive(true);
    }

    public void HideServerList()
    {
        serverListGo.SetActive(false);
    }
}
