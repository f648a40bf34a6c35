/*
 * Wraps a ShareSDK component for social login and sharing through WeChat, QQ and Sina Weibo. Awake
 * registers one persistent instance, and Start wires the SDK's callbacks to private handlers, so
 * any call that uses the SDK field needs Start to have run. Auth either fetches user info or
 * starts authorization. A successful reply to either ends in FillSdkUserInfo, which normalizes the
 * profile and sends a role-login message, and both handlers close the loading window and reset
 * LoginScene's authTime. SharePic and ShareText set shareResult to Begin and build the content in
 * DoShare, and ShareResultHandler later records the final state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using UnityEngine;

public class ShareBP : MonoBehaviour
{
    private int reqID;
    private ShareSDK ssdk;
    /// <summary>
    /// SharePic and ShareText set this to Begin. ShareResultHandler overwrites it with the SDK's
    /// reply, so callers can poll it to see when a share finishes.
    /// </summary>
    public ResponseState shareResult;

    private static ShareBP _instance;
    public static ShareBP getInstance()
    {
        return _instance;
    }
    public static void Clean()
    {
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
        }
    }

    /// <summary>
    /// Profile of the signed-in user, filled by FillSdkUserInfo or AuthFoo. The gender value
    /// arriving from the SDK has 0 and 1 swapped.
    /// </summary>
    public string sdkUid;
    public string sdkNickname;
    public int sdkGender;
    public string sdkHeadUrl;
    public string sdkLocation;

    void Awake()
    {
        _instance = this;
        // Kept across scene loads so SDK callbacks still reach a live handler after the login
        // scene is gone.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Looks up ShareSDK on the same GameObject. Every method that uses ssdk needs this lookup
        // to have run.
        ssdk = gameObject.GetComponent<ShareSDK>();
        ssdk.authHandler = AuthResultHandler;
        ssdk.shareHandler = ShareResultHandler;
        ssdk.showUserHandler = GetUserInfoResultHandler;
        ssdk.getFriendsHandler = GetFriendsResultHandler;
        ssdk.followFriendHandler = FollowFriendResultHandler;
        ssdk.refreshTokenHandler = RefreshTokenHandler;
    }

    public bool IsAuthed(PlatformType sharePlatform)
    {
        // Unknown is rejected here without asking the SDK.
        if (sharePlatform == PlatformType.Unknown)
        {
            return false;
        }
        return ssdk.IsAuthorized(sharePlatform);
    }
    public bool IsWechatClientValid()
    {
        return ssdk.IsClientValid(PlatformType.WeChat);
    }

    public void JokerRefreshToken(PlatformType sharePlatform)
    {
        ssdk.JokerRefreshToken(sharePlatform);
    }

    public bool Auth(PlatformType sharePlatform)
    {
        // Only WeChat checks for an installed client. If the client is missing, an error window is
        // shown and false is returned before any loading window opens.
        if (sharePlatform == PlatformType.WeChat)
        {
            if (!ssdk.IsClientValid(sharePlatform))
            {
                MessageServerError msg = MessageArgsFactory.CreateSrvErrorArg("tip_wechat_error0", null);
                GameManager.DynamicWin.ShowServerModule(msg);
                return false;
            }
        }
        // Opens the loading layer that AuthResultHandler or GetUserInfoResultHandler closes when
        // the SDK replies.
        GameManager.DynamicWin.DisplaySecondLayer(true);
        if (ssdk.IsAuthorized(sharePlatform))
        {
            //already get the auth token.
            ssdk.GetUserInfo(sharePlatform);
        }
        else
        {
            ssdk.Authorize(sharePlatform);
        }
        // True means a request was started, not that login succeeded. The outcome arrives in a
        // handler.
        return true;
    }

    public void QuitAuth(PlatformType sharePlatform)
    {
        ssdk.CancelAuthorize(sharePlatform);
    }

    /// <summary>
    /// Fills the profile with fixed values and sends a WeChat-type role login directly, without
    /// going through the SDK.
    /// </summary>
    public void AuthFoo()    
    {
        sdkUid = "Test1";
        sdkHeadUrl = @"http://avatar.example/test.png";
        sdkNickname = "tester";
        sdkLocation = "Test City";
        sdkGender = 1;
        Message_Login.SendRoleLoginMessage(sdkUid, string.Empty, true, LoginSubType.Wechat);
    }

    public void SharePic(PlatformType sharePlatform)
    {
        shareResult = ResponseState.Begin;

        // Capture runs before DoShare so the coroutine can wait on CaptureCam.isCaptureDone.
        CaptureCam.getInstance().Capture();
        StartCoroutine(DoShare(sharePlatform, null));
    }

    public void ShareText(PlatformType sharePlatform, string text)
    {
        shareResult = ResponseState.Begin;

        StartCoroutine(DoShare(sharePlatform, text));
    }

    /// <summary>
    /// A null text marks a picture share, so ShareText expects non-null text.
    /// </summary>
    private IEnumerator DoShare(PlatformType sharePlatform, string text)
    {
        bool isPic = false;
        if (text == null)
        {
            isPic = true;
            // Polls every 0.5 s until the capture reports done. There is no time limit.
            while (!CaptureCam.getInstance().isCaptureDone)
            {
                yield return new WaitForSeconds(0.5f);   
            }
        }

        string path = GlobalConstant.SCREENSHOT_FOLDER + "ScreenShot.png";

        ShareContent content = new ShareContent();

        // Share type 2 attaches the screenshot file with a configured caption. Type 1 sends the
        // caller's text.
        if (isPic)
        {
            content.SetImagePath(path);
            content.SetShareType(2);
            content.SetText(ConfigDataModel.getInstance().GetBpWordById("tip_share_content_android"));
        }
        else
        {
            content.SetShareType(1);
            content.SetText(text);
        }
        // Title and description use the same configured word. The link and site are fixed for both
        // share types.
        content.SetTitle(ConfigDataModel.getInstance().GetBpWordById("tip_share_title"));
        content.SetDesc(ConfigDataModel.getInstance().GetBpWordById("tip_share_title"));
        content.SetUrl(@"http://dalsarex3d.brivonex.example");
        content.SetSite("brivonex");

        ssdk.ShareContent(sharePlatform, content);
    }

    /// <summary>
    /// Reads uid, nickname and gender, then platform-specific avatar and location keys. Any other
    /// platform gets an empty avatar and location and sends no login message.
    /// </summary>
    void FillSdkUserInfo(PlatformType type, Hashtable result)
    {
        sdkUid = (string)result["sdk_uid"];
        sdkNickname = (string)result["sdk_nickname"];
        sdkGender = Convert.ToInt32(result["sdk_gender"]);
        sdkHeadUrl = string.Empty;
        sdkLocation = string.Empty;
        //1男;0女;
        // 1:male,0:female
        if (sdkGender == 0)
        {
            sdkGender = 1;
        }
        else if (sdkGender == 1)
        {
            sdkGender = 0;
        }

        if (type == PlatformType.SinaWeibo)
        {
            sdkHeadUrl = (string)result["avatar_large"];
            sdkLocation = (string)result["location"];
        }
        else if (type == PlatformType.QQ)
        {
            sdkHeadUrl = (string)result["figureurl_qq_2"];
            sdkLocation = (string)result["province"] + " " + (string)result["city"];
        }
        else if (type == PlatformType.WeChat)
        {
            sdkHeadUrl = (string)result["headimgurl"];
            // Drops the last character of the WeChat avatar URL and appends 132, so a URL ending
            // in /0 ends in /132.
            sdkHeadUrl = sdkHeadUrl.Substring(0, sdkHeadUrl.Length - 1) + "132";
            sdkLocation = (string)result["province"] + " " + (string)result["city"];

        }

        // All four fields are URL-unescaped after the location is assembled and before the login
        // message goes out.
        sdkUid = WWW.UnEscapeURL(sdkUid);
        sdkNickname = WWW.UnEscapeURL(sdkNickname);
        sdkHeadUrl = WWW.UnEscapeURL(sdkHeadUrl);
        sdkLocation = WWW.UnEscapeURL(sdkLocation);

        // The login sub-type follows the platform, and the uid is the only identifier sent.
        if (type == PlatformType.SinaWeibo)
        {
            Message_Login.SendRoleLoginMessage(sdkUid, string.Empty, true, LoginSubType.SinaWeibo);
        }
        else if (type == PlatformType.QQ)
        {
            Message_Login.SendRoleLoginMessage(sdkUid, string.Empty, true, LoginSubType.QQ);
        }
        else if (type == PlatformType.WeChat)
        {
            Message_Login.SendRoleLoginMessage(sdkUid, string.Empty, true, LoginSubType.Wechat);
        }
    }


    void RefreshTokenHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        Debug.Log("RefreshTokenHandler result=" + result);
        // Passes success or failure straight to LoginScene.AutoLogin along with the platform.
        if (state == ResponseState.Success)
        {
            LoginScene.getInstance().AutoLogin(true, type);
        }
        else
        {
            LoginScene.getInstance().AutoLogin(false, type);
        }
    }

    void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            FillSdkUserInfo(type, result);

            // Only a successful authorization records the platform in PlayerPrefs. A user-info
            // success does not write it.
            PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_AUTH_TYPE, (int) type);
            PlayerPrefs.Save();
        }
        else if (state == ResponseState.Fail)
        {
            // The error text joins the platform's configured message with the SDK's error code and
            // message. A cancel shows nothing.
            if (type == PlatformType.WeChat)
            {
                string errMsg = ConfigDataModel.getInstance().GetBpWordById("tip_wechat_error1") + 
                    " code=" + result["error_code"] + " msg=" + result["error_msg"];
                MessageServerError msg = MessageArgsFactory.CreateSrvErrorArg(errMsg, null);
                GameManager.DynamicWin.ShowServerModule(msg);
            }
            else if (type == PlatformType.QQ)
            {
                string errMsg = ConfigDataModel.getInstance().GetBpWordById("tip_qq_error1") +
                   " code=" + result["error_code"] + " msg=" + result["error_msg"];
                MessageServerError msg = MessageArgsFactory.CreateSrvErrorArg(errMsg, null);
                GameManager.DynamicWin.ShowServerModule(msg);
            }
            else if (type == PlatformType.SinaWeibo)
            {
                string errMsg = ConfigDataModel.getInstance().GetBpWordById("tip_weibo_error1") +
                  " code=" + result["error_code"] + " msg=" + result["error_msg"];
                MessageServerError msg = MessageArgsFactory.CreateSrvErrorArg(errMsg, null);
                GameManager.DynamicWin.ShowServerModule(msg);
            }

        }
        else if (state == ResponseState.Cancel)
        {
        }
        // Runs for every state, so the loading layer opened in Auth closes even on failure or
        // cancel.
        GameManager.DynamicWin.CloseLoadingModule();
        LoginScene.getInstance().authTime = 0;
    }

    void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            FillSdkUserInfo(type, result);
        }
        else if (state == ResponseState.Fail)
        {
            if (type == PlatformType.WeChat)
            {
                // Unlike the authorization failure, only the error code is appended here.
                string errMsg = ConfigDataModel.getInstance().GetBpWordById("tip_wechat_error1") + " code=" + result["error_code"];
                MessageServerError msg = MessageArgsFactory.CreateSrvErrorArg(errMsg, null);
                GameManager.DynamicWin.ShowServerModule(msg);
            }
            else if (type == PlatformType.QQ)
            {
                string errMsg = ConfigDataModel.getInstance().GetBpWordById("tip_qq_error1") + " code=" + result["error_code"];
                MessageServerError msg = MessageArgsFactory.CreateSrvErrorArg(errMsg, null);
                GameManager.DynamicWin.ShowServerModule(msg);
            }
            else if (type == PlatformType.SinaWeibo)
            {
                string errMsg = ConfigDataModel.getInstance().GetBpWordById("tip_weibo_error1") + " code=" + result["error_code"];
                MessageServerError msg = MessageArgsFactory.CreateSrvErrorArg(errMsg, null);
                GameManager.DynamicWin.ShowServerModule(msg);
            }
        }
        else if (state == ResponseState.Cancel)
        {
        }
        GameManager.DynamicWin.CloseLoadingModule();
        LoginScene.getInstance().authTime = 0;
    }
    void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        Debug.Log("dev ShareResultHandler " + state);
        // Stored before the branching, so anyone polling sees Cancel as well as Success and Fail.
        shareResult = state;
        if (state == ResponseState.Success)
        {
            Debug.Log("share successfully - share result :");
            // Success and failure are forwarded to GameManager. A cancel is only logged.
            GameManager.ShareResultOk();
        }
        else if (state == ResponseState.Fail)
        {
            Debug.Log("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
            GameManager.ShareFail();
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.Log("cancel !");
        }
    }
    /// <summary>
    /// Only logs the result. The friend list is not kept.
    /// </summary>
    void GetFriendsResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get friend list result :");
            print(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    /// <summary>
    /// Only logs the outcome of a follow request.
    /// </summary>
    void FollowFriendResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("Follow friend successfully !");
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.Log("cancel !");
        }
    }
}
