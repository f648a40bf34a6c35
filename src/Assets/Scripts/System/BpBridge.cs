/*
 * Bridges the game to native Android SDK code, a video ad SDK, crash reporting and local
 * notifications, all from one persistent GameObject reached through getInstance. Init picks a Java
 * bridge class by GameManager.publisher and registers this object's _BPCallback as the return
 * path. The native side later answers with JSON whose act code routes to login, payment, quit,
 * share, bind, forum or logout handling. Payment runs as PayOrder, then PaySDK with a server order
 * id, then a callback or server reply that ends in FinishPay, FinishPayIOS, FailPay or FailPayDS;
 * private fields hold the order between those calls. App Store receipts stay in PlayerPrefs until
 * confirmed, so ReDoPay can resend them.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using AggregationAdsSDK;
using Joywing.SDK;
using fastJSON;
using PlayerInfo;
using Message;



public class BpBridge : MonoBehaviour
{
	/// <summary>
	/// Set when an order starts; FinishPay, FinishPayIOS, FailPay and FailPayDS clear it.
	/// </summary>
	public bool _isPaying;
	
	/// <summary>
	/// Server order id, set by PaySDK. DoPayResult reads it, and the App Store success path tries
	/// it before the saved order id.
	/// </summary>
	private string _orderId;
	/// <summary>
	/// 0 while an order is pending, 1 after success and -1 after failure.
	/// </summary>
	private int _orderResult;
	private string _productCode;
	private float _money;
	/// <summary>
	/// _diamond is diamond1 plus diamond2 from PayOrder. _packageId is 0 for a plain diamond
	/// purchase; it drives the package checks in FinishPay and the order string in DlogPay.
	/// </summary>
	private int _diamond;
	private int _packageId;
	
	/// <summary>
	/// Cleared together with _orderResult whenever a payment ends, and when DoingPay starts a
	/// result check.
	/// </summary>
	private bool _isChecking;
	private int _checkTime;
	
	private DataRMBStore _dataRmb;

	/// <summary>
	/// Active account identity, filled from the login callback. sdkOpenId and sdkSessionId go into
	/// the role login message.
	/// </summary>
	public string sdkOpenId;
	public string sdkOpenKey;
	public string sdkSessionId;
	public string sdkNickname;
	public int sdkGender;
	public string sdkHeadUrl;
	public string sdkLocation;
	/// <summary>
	/// Login subtype code from the SDK. TranslateLoginSubType names 2, 3 and 4, and ShowReviewTip
	/// checks for 1 before it shows its guest-mode warning.
	/// </summary>
	public int loginSubType;

	/// <summary>
	/// Extra TMGP login values. DoPayResult sends them back to the server for TMGP results, and
	/// sdkPlatform 1 or 2 also picks the login type.
	/// </summary>
	public string sdkPf;
	public string sdkPfKey;
	public string sdkDsOpenId;
	public int sdkPlatform;

	/// <summary>
	/// Account data from a bind callback. It is kept apart until BindSuccess copies it into the
	/// active fields.
	/// </summary>
	public string tempSdkOpenId;
	public string tempSdkHeadUrl;
	public int tempLoginSubType;
	public string tempSdkDsOpenId;

	private bool _dsOpenWindow;
	/// <summary>
	/// Blocks handling of more than one successful login callback; LogoutDS clears it.
	/// </summary>
	private bool _isFinishAuth;
	/// <summary>
	/// Next notification id. AddLocalNotification post-increments it, so each notification
	/// scheduled by this instance gets its own id, starting at 0.
	/// </summary>
	private int _localNotificationId;

	/// <summary>
	/// Time.time of the last BindDS call. It is 0 after a successful bind callback and -1 after the
	/// act 8 logout callback, which blocks BindDS.
	/// </summary>
	public float _bindTime;

	/// <summary>
	/// Java-side bridge object, assigned only in Init on Android. Every method that calls it throws
	/// NullReferenceException while it is still null.
	/// </summary>
	private static AndroidJavaObject _bridge;
	
	/// <summary>
	/// Last instance to run Awake; getInstance returns it.
	/// </summary>
	private static BpBridge _instance;
	
	private static AggregationVideoAd.VideoAdListener nw;
	
	public static BpBridge getInstance()
	{
		return _instance;
	}
	
	void Awake()
	{
		_instance = this;
		// Keeps the object alive across scene loads, and with it the callback target named in
		// Init.
		DontDestroyOnLoad(gameObject);
	}
	
	public void Init()
	{
		InitBugly ();
		// TMGP uses a different Java class and init call; DreamSky and every other publisher share
		// the same one. The native side targets gameObject.name and the method name string, so
		// renaming the object or _BPCallback breaks every callback.
		if (Application.platform == RuntimePlatform.Android) {
            if (GameManager.publisher == Publisher.TMGP){
				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.brivonex.dalsarex3d.MiBridge");
				_bridge = unityPlayer.CallStatic<AndroidJavaObject>("getInstance");
				_bridge.Call("InitYSDK", gameObject.name, "_BPCallback");
			} else if (GameManager.publisher == Publisher.DreamSky) {
				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.brivonex.dalsarex3d.DreamSkyBridge");
				_bridge = unityPlayer.CallStatic<AndroidJavaObject>("getInstance");
				_bridge.Call("InitDS", gameObject.name, "_BPCallback");
			} else {
				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.brivonex.dalsarex3d.DreamSkyBridge");
				_bridge = unityPlayer.CallStatic<AndroidJavaObject>("getInstance");
				_bridge.Call("InitDS", gameObject.name, "_BPCallback");
			}
        }
		// Aggregation init
		AggregationVideoAd.InitSDK("YOUR_AGGREGATION_APP_ID", new string[]{
			"MC40NDYxODMwMCAxNDgxNzk-dW5kZWZp",
			"MC44NTE5MDQwMCAxNDgxNzk-dW5kZWZp",
			"MC4xNjA5NzIwMCAxNDgxNzk-dW5kZWZp",//8次抽奖
			"MC4xMjg3MDYwMCAxNDg0MTE-RkJBMjRB"});
		// Reward events are routed by block id. The ids PlayAd uses for the home, level and store
		// ad types are forwarded through SendADHome. The Respawn id clears respawnAd on the
		// current race and sends the level result again. Cannot-reward events are ignored, and
		// play errors show a tip.
		AggregationVideoAd.SetVideoAdListener(delegate(string msg, string blockid) {
			if (msg == "AggregationVideoAdCanSendReward") {
				if (blockid == "MC40NDYxODMwMCAxNDgxNzk-dW5kZWZp"
				    || blockid == "MC4xMjg3MDYwMCAxNDg0MTE-RkJBMjRB"
				    || blockid == "MC44MTIzNzMwMCAxNDg0MTE-RkJBMjRB"
				    || blockid == "MC42NTY2MDUwMCAxNDg0MTE-RkJBMjRB"
				    || blockid == "MC4yNTY4OTQwMCAxNDg0MTE-RkJBMjRB") {
					Message_Game.SendADHome (blockid);
				}
				else if (blockid == "MC44NTE5MDQwMCAxNDgxNzk-dW5kZWZp") { //结算界面奖励
					RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
					raceInfo.respawnAd = 0;
					Message_Level.SendLevelResultMessage(raceInfo, SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);
				}
				else if (blockid == "MC4xNjA5NzIwMCAxNDgxNzk-dW5kZWZp") {
				}
			}
			else if (msg == "AggregationVideoAdCannotSendReward") {
				// do nothing
			}
			else if (msg == "PlayVideoAdError") {
				SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("ad_tip_1"));
			}
		});
		
		int tmp = PlayerPrefs.GetInt ("isPushed");

		// Schedules tip_push_1 to tip_push_5 for 1, 2, 3, 5 and 8 days ahead; the remap for i = 4
		// and 5 spreads the later tips out.
		for (int i=1; i<=5; ++i) {
			string content = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById( "tip_push_" + i);
			int deltaDay = i;
			if (i == 4) {
				deltaDay = 5;
			} else if (i == 5) {
				deltaDay = 8;
			}
			AddLocalNotification (content, deltaDay);
		}

		// A second round reuses tip_push_1 to tip_push_4 at days 9, 10, 11 and 13 (8 + i, plus one
		// more day for i = 4). So each Init call queues nine notifications.
		for (int i=1; i<=4; ++i) {
			string content = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById( "tip_push_" + i);
			int deltaDay = 8 + i;
			if (i == 4) {
				deltaDay ++;
			}
			AddLocalNotification (content, deltaDay);
		}

		PlayerPrefs.SetInt ("isPushed", 1);
		PlayerPrefs.Save ();

		// dlog open news
		DlogCustomEvent("打开游戏", string.Empty, string.Empty, string.Empty);
	}
	
	private void InitBugly()
	{
		// Skipped for TMGP. GlobalConstant.INIT_BUGLY_DONE makes repeated calls initialise the
		// crash reporter only once.
		if (GameManager.publisher == Publisher.TMGP) {
			return;
		}
		
		if (!GlobalConstant.INIT_BUGLY_DONE) {
			BuglyAgent.ConfigDebugMode (false);
			BuglyAgent.InitWithAppId ("YOUR_BUGLY_APP_ID");
			BuglyAgent.EnableExceptionHandler ();
			GlobalConstant.INIT_BUGLY_DONE = true;
		}
	}

	public static void Clean()
	{
		// Destroys the GameObject of the current instance, if there is one.
		if (_instance != null) {
			Destroy(_instance.gameObject);
		}
	}

	/// <summary>
	/// Entry point for native SDK replies. data is a JSON object with act (the operation), result
	/// (1 means success) and data (the payload table). Null or empty input is ignored. A missing
	/// act or result converts to 0, which either matches no branch or counts as failure.
	/// </summary>
	void _BPCallback(string data)
	{
		Debug.Log ("_BPCallback=" + data);
		if (data == null) {
			return;	
		}
		
		Hashtable root = (Hashtable)MiniJSON.jsonDecode(data);
		if (root == null || root.Count <= 0) {
			return ;
		}
		
		int act = Convert.ToInt32(root["act"]);
		int result = Convert.ToInt32(root["result"]);
		// May be null. The handlers that index it (login, bind and App Store pay) need the payload
		// to be present.
		Hashtable resultData = (Hashtable)root["data"];
		
		if (act == 1) {
			// 1. login
			if (result == 1){
				// Only the first successful login after start or after LogoutDS is handled, so a
				// repeated native login callback does not send a second role login.
				if (!_isFinishAuth) {
					// finish auth
					SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("qq_login"));
					// do login
					FillSdkUserInfoAndLogin(resultData);
					_isFinishAuth = true;
				}
			}
			else {
				string errorMsg = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("sdk_failure");
				MessageServerError m = MessageArgsFactory.CreateSrvErrorArg(errorMsg, null);
				GameManager.DynamicWin.ShowServerModule(m);
				LoginScene.getInstance().GenLoginCav();
			}
			// Reset after every login reply, whether it succeeded or failed.
			LoginScene.getInstance().authTime = 0;
		}
		else if (act == 2) {
			// 2. pay
			if (result == 1) {
				if (GameManager.publisher == Publisher.APPSTORE_BP) {
					// App Store success passes the receipt to the server. The order id falls back
					// to the saved one when _orderId is empty, for example after a restart when
					// only PlayerPrefs still holds it.
					string receipt = Convert.ToString(resultData["receipt"]) as string;
					string base64Receipt = Convert.ToString(resultData["base64Receipt"]) as string;
					string orderId  = _orderId;
					if (string.IsNullOrEmpty(orderId)) {
						orderId = PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_ORDERID);
					}
					this.PayReceipt(GameManager._Player.PlayerId, orderId, receipt, base64Receipt);
				}
				else if (GameManager.publisher == Publisher.DreamSky) {
					DoPayResult();
				}
			}
			else {
				if (GameManager.publisher == Publisher.APPSTORE_BP) {
					// Passing false keeps the saved receipt, so ReDoPay can still resend it.
					FailPay(false);
				}
				else if (GameManager.publisher == Publisher.DreamSky) {
					FailPayDS(resultData);
				}
			}
		}
		else if (act == 3) {
			// 3.game quit
			if (result == 1) {
				Application.Quit();
			}
		}
		else if (act == 4) {
			// 4.ds open window
		}
		else if (act == 5) {
			// 5.share wechat
			if (result == 1) {
				DoShareResult(true);
			} else {
				DoShareResult(false);
			}
		}
		else if(act == 6){
			// 6.bind
			if(result == 1){
				Debug.Log ("_BPCallback= bind success");
				FillTempSdkUserInfoAndBind(resultData);
				this._bindTime = 0f;
			}else{
				string msg = "绑定失败，请稍后重试";
				MessageServerError m = MessageArgsFactory.CreateSrvErrorArg(msg, null);
				GameManager.DynamicWin.ShowServerModule(m);
			}
		}
		else if(act == 7){
			// 7.gsd open window
			if(result == 1){
				LuaCavManager.BG.ShowNewForum();
			}else{

			}
		}
		else if(act == 8)
		{
			if(result == 1)//退出成功
			{
				// -1 marks the logged-out state, and BindDS refuses to run while _bindTime is -1.
				LoginScene.getInstance().authTime = -1f;
				_bindTime = -1;
			}

		}
		else {
		}
		 
	
	}
	
	/// <summary>
	/// Logs in with fixed unity_editor values and LoginSubType.None. It does not go through the
	/// native bridge or wait for an SDK reply.
	/// </summary>
	public void LoginFoo()
	{
		sdkOpenId = "unity_editor";
		sdkOpenKey = "unity_editor";
		sdkSessionId = "unity_editor";
		sdkNickname = "unity_editor_haha";
		sdkHeadUrl = "http://avatar.example/head/132";
		loginSubType = 1;
		
		Message_Login.SendRoleLoginMessage(sdkOpenId, sdkSessionId, true, LoginSubType.None);
	}

	/// <summary>
	/// Makes the account from the last successful bind callback the active identity and saves its
	/// subtype. Before any bind callback, the temp fields are null and 0.
	/// </summary>
	public void BindSuccess()
	{
		sdkOpenId = tempSdkOpenId;
		sdkHeadUrl = tempSdkHeadUrl;
		loginSubType = tempLoginSubType; 
		sdkDsOpenId = tempSdkDsOpenId;
		PlayerPrefs.SetInt (GlobalConstant.PLAY_PREF_DS_AUTH_TYPE, loginSubType);
		PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// Copies the login payload into the active fields and URL-unescapes the text values. A null or
	/// empty session, nickname or head URL becomes an empty string. DreamSky passes the SDK
	/// loginSubType straight through to the role login. TMGP maps sdkPlatform instead: 2 logs in as
	/// Wechat and saves auth type 2, 1 logs in as QQ and saves auth type 3, and any other value
	/// logs in as Device without saving an auth type.
	/// </summary>
	private void FillSdkUserInfoAndLogin(Hashtable resultData)
	{
		sdkOpenId = (string)resultData["sdk_openId"];
		sdkOpenKey = (string)resultData["sdk_openKey"];
		sdkSessionId = (string)resultData["sdk_sessionId"];
		sdkNickname = (string)resultData["sdk_nickname"];
		sdkHeadUrl = (string)resultData["sdk_headurl"];
		loginSubType = Convert.ToInt32(resultData["loginSubType"]);
		sdkDsOpenId = (string)resultData["sdk_dsOpenId"];
		
		sdkOpenId = WWW.UnEscapeURL(sdkOpenId);
		if (string.IsNullOrEmpty(sdkSessionId)) {
			sdkSessionId = string.Empty;
		}
		
		if (!string.IsNullOrEmpty(sdkNickname)) {
			sdkNickname = WWW.UnEscapeURL(sdkNickname);
		}
		else {
			sdkNickname = string.Empty;
		}
		
		if (!string.IsNullOrEmpty(sdkHeadUrl)) {
			sdkHeadUrl = WWW.UnEscapeURL(sdkHeadUrl);
		}
		else {
			sdkHeadUrl = string.Empty;
		}
		
		if (GameManager.publisher == Publisher.DreamSky) {
			sdkLocation = string.Empty;
			sdkGender = -1;
			PlayerPrefs.SetInt (GlobalConstant.PLAY_PREF_DS_AUTH_TYPE, loginSubType);
			PlayerPrefs.Save();
			
			Message_Login.SendRoleLoginMessage(sdkOpenId, sdkSessionId, true, (LoginSubType)loginSubType);
		}
		else if (GameManager.publisher == Publisher.TMGP) {
			string sdk_gender = (string)resultData["sdk_gender"];
			sdkLocation = (string)resultData["sdk_location"];
			
			sdkPf = (string)resultData["pf"];
			sdkPfKey = (string)resultData["pf_key"];
			sdkPlatform = Convert.ToInt32(resultData["sdk_platform"]);
			
			// Only this exact string gives 1; any other value, including null, gives 0.
			if (sdk_gender == "男") {
				sdkGender = 1;
			}
			else {
				sdkGender = 0;
			}
			
			sdkLocation = WWW.UnEscapeURL(sdkLocation);
			if (sdkPlatform == 2) {
				Message_Login.SendRoleLoginMessage(sdkOpenId, string.Empty, true, LoginSubType.Wechat);
				PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_AUTH_TYPE, 2);
				PlayerPrefs.Save();
			}
			else if (sdkPlatform == 1) {
				Message_Login.SendRoleLoginMessage(sdkOpenId, string.Empty, true, LoginSubType.QQ);
				PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_AUTH_TYPE, 3);
				PlayerPrefs.Save();
			}
			else {
				Message_Login.SendRoleLoginMessage(sdkOpenId, string.Empty, true, LoginSubType.Device);
			}
		}
	}
	
	/// <summary>
	/// Bind counterpart of the login fill. It writes only the temp fields, and it sends the bind
	/// message only for DreamSky.
	/// </summary>
	private void FillTempSdkUserInfoAndBind(Hashtable resultData)
	{
		tempSdkOpenId = (string)resultData["sdk_openId"];
		tempSdkHeadUrl = (string)resultData["sdk_headurl"];
		tempLoginSubType = Convert.ToInt32(resultData["loginSubType"]);
		tempSdkDsOpenId = (string)resultData["sdk_dsOpenId"];
		
		tempSdkOpenId = WWW.UnEscapeURL(tempSdkOpenId);
		
		if (!string.IsNullOrEmpty(tempSdkHeadUrl)) {
			tempSdkHeadUrl = WWW.UnEscapeURL(tempSdkHeadUrl);
		}
		else {
			tempSdkHeadUrl = string.Empty;
		}
		
		if (GameManager.publisher == Publisher.DreamSky) {
			Debug.Log("this.tempSdkOpenId=" + tempSdkOpenId + " tempLoginSubType=" + tempLoginSubType + " tempSdkHeadUrl=" + tempSdkHeadUrl + " tempSdkDsOpenId=" + tempSdkDsOpenId);
			Message_Login.SendGameBindMessage(tempSdkOpenId, tempLoginSubType, tempSdkHeadUrl, tempSdkDsOpenId);
		}
	}
	
	public string GetLoginSubTypeName()
	{
		return TranslateLoginSubType(this.loginSubType);
	}
	
	/// <summary>
	/// Maps 3 to QQ and maps 2 and 4 to their Chinese display names. Any other code, such as 1,
	/// gives an empty string.
	/// </summary>
	private string TranslateLoginSubType(int loginSubType)
	{
		string loginSubTypeName = string.Empty;
		
		if (loginSubType == 3) {
			loginSubTypeName = "QQ";
		}
		else if (loginSubType == 2) {
			loginSubTypeName = "微信";
		}
		else if (loginSubType == 4) {
			loginSubTypeName = "新浪微博";
		}
		
		return loginSubTypeName;
	}
	
	public void CopyToClipboard(string content) {

		_bridge.Call("CopyToClipboard", content);

	}
	
	public string GetUUID()
	{

		return _bridge.Call<string>("getUDID");

	}
	
	public long GetFreeDiskspace()
	{
		
		return 0;

	}
	
	public string GetIMSI()
	{

		return _bridge.Call<string>("getIMSI");

	}
	
	public string GetMac()
	{

		return _bridge.Call<string>("getMac");

	}
	
	public int GetCarrier()
	{

		return _bridge.Call<int>("getCarrier");

	}
	
	public string GetIP()
	{

		return _bridge.Call<string>("getIP");

	}
	
	public string GetAndroidVer()
	{

		return _bridge.Call<string>("getAndroidVer");

	}
	
	public string GetDeviceModel()
	{

		return _bridge.Call<string>("getDeviceModel");

	}
	
	/// <summary>
	/// Resends the stored App Store receipt after half a second. It does nothing when no receipt is
	/// saved, which is the state after FinishPayIOS or FailPay(true) has cleared it.
	/// </summary>
	public void ReDoPay()
	{
		StartCoroutine(ReDoPayCoroutine());
	}
	
	private IEnumerator ReDoPayCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		string receipt = PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_RECEIPT);
		string base64Receipt = PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_BASE64_RECEIPT);
		string orderId = PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_ORDERID);
		// Uses the saved player id rather than the current player, so the receipt is sent back for
		// the account that made the purchase.
		string playerId = PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_PAY_PLAYER_ID);
		if (!string.IsNullOrEmpty(receipt)) {
			this.PayReceipt(playerId, orderId, receipt, base64Receipt);
		}
	}
	
	/// <summary>
	/// Starts a purchase and shows the second UI layer while it runs. TMGP goes straight to the
	/// native payment and passes only diamond1, while _diamond stores diamond1 + diamond2 (for
	/// example 60 + 6 gives 66). Other publishers first ask the server for an order through
	/// SendPayOrderMessage, and keep dataRmb and packageId for FinishPay.
	/// </summary>
	public void PayOrder(DataRMBStore dataRmb, string productCode, float rmb, int diamond1, int diamond2, int packageId = 0)
	{
		if (GameManager.publisher == Publisher.TMGP) {
			this._orderResult = 0;
			this._productCode = productCode;
			this._money = rmb;
			this._diamond = diamond1 + diamond2;
			
			GameManager.DynamicWin.DisplaySecondLayer(true);
			_bridge.Call("PayYSDK", productCode, rmb, diamond1);
			this._isPaying = true;
		}
		else {
			this._dataRmb = dataRmb;
			this._productCode = productCode;
			this._money = rmb;
			this._diamond = diamond1 + diamond2;
			this._packageId = packageId;
			
			GameManager.DynamicWin.DisplaySecondLayer(true);
			Message_Pay.SendPayOrderMessage(this._productCode, packageId);
			this._isPaying = true;
		}
	}
	
	/// <summary>
	/// Second payment step: takes the server order id and opens the payment for Mi, CM10086 or
	/// DreamSky; any other publisher only stores the id. The Mi call needs the _productCode and
	/// _diamond saved by PayOrder.
	/// </summary>
	public void PaySDK(string orderId)
	{
		this._orderResult = 0;
		this._orderId = orderId;
		if (GameManager.publisher == Publisher.Mi) {

			_bridge.Call("PayMi", this._orderId, this._productCode, GameManager._Player.PlayerName, GameManager._Player.PlayerId, this._diamond, GameManager._Player.GetVipLv());
		}
		else if (GameManager.publisher == Publisher.CM10086) {
			CmBillingAndroid.Instance.DoBilling(true, true, "005", string.Empty, gameObject.name, "OnBillingResult");
		}
		else if (GameManager.publisher == Publisher.DreamSky) {
			_bridge.Call("PayDS", this._productCode);
		}
	}
	
	/// <summary>
	/// Writes the receipt, order id and player id to PlayerPrefs before sending, so ReDoPay can
	/// replay an interrupted verification.
	/// </summary>
	public void PayReceipt(string playerId, string orderId, string receipt, string base64Receipt)
	{
		PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_RECEIPT, receipt);
		PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_BASE64_RECEIPT, base64Receipt);
		PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_ORDERID, orderId);
		PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_PAY_PLAYER_ID, playerId);
		PlayerPrefs.Save();
		
		Message_Pay.SendPayAppStore(playerId, orderId, receipt, base64Receipt);
	}
	
	/// <summary>
	/// Handles a server-confirmed App Store purchase. It queues the reward string
	/// 2_1002_&lt;diamond&gt; (diamond 60 gives 2_1002_60), closes the loading module, and clears
	/// the stored receipt and order id. The saved player id is left as it is.
	/// </summary>
	public void FinishPayIOS(int diamond)
	{
		this._isChecking = false;
		this._orderResult = 1;
		
		RewardLocalCollection rlc = new RewardLocalCollection("2_1002_" + diamond);
		DalsarexEventController.AddRewardInfoToPlan(rlc, LanguageConstantType.tip_buy_success);
		
		GameManager.DynamicWin.CloseLoadingModule();
		this._isPaying = false;
		
		PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_RECEIPT, string.Empty);
		PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_BASE64_RECEIPT, string.Empty);
		PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_ORDERID, string.Empty);
		PlayerPrefs.Save();		
	}
	
	/// <summary>
	/// Ends a payment as failed. Receipt data is cleared only when isFakeReceipt is true; otherwise
	/// it stays for ReDoPay.
	/// </summary>
	public void FailPay(bool isFakeReceipt)
	{
		this._isChecking = false;
		this._orderResult = -1;
		
		GameManager.DynamicWin.CloseLoadingModule();
		this._isPaying = false;
		
		if (isFakeReceipt) {
			PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_RECEIPT, string.Empty);
			PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_BASE64_RECEIPT, string.Empty);
			PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_ORDERID, string.Empty);
			PlayerPrefs.Save();					
		}
	}
	
	public void FailPayDS(Hashtable result)
	{
		// When the SDK's msg is present, it is shown inside the cancel text. The payment state is
		// then reset as in FailPay, but saved receipts are not touched.
		if (result != null && result.ContainsKey("msg")) {
			string msg = string.Format("取消支付({0})", (string)result["msg"]);
			LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg(msg));
		}
		this._isChecking = false;
		this._orderResult = -1;
		
		GameManager.DynamicWin.CloseLoadingModule();
		this._isPaying = false;
	}
	
	/// <summary>
	/// Asks the server to verify the payment with publisher-specific data. TMGP sends the login
	/// tokens and the product code instead of an order id.
	/// </summary>
	private void DoPayResult()
	{
		if (GameManager.publisher == Publisher.TMGP) {
			Message_Pay.SendPayYSDKResultMessage(sdkOpenId, sdkOpenKey, sdkPf, sdkPfKey, sdkPlatform, this._productCode);
		}
		else if (GameManager.publisher == Publisher.DreamSky) {
			Message_Pay.SendPayDSResultMessage(this._orderId);
		}
		else {
			Message_Pay.SendPayResultMessage(this._orderId);
		}
	}
	
	private IEnumerator PayResultCoroutine()
	{
		// Waits 0.5 s before asking for the result.
		yield return new WaitForSeconds(0.5f);
		DoPayResult();
	}
	
	/// <summary>
	/// Handles a successful non-App-Store purchase, using the _productCode, _packageId and _dataRmb
	/// kept from PayOrder. The three dpack product codes set VIP buy levels 1 to 3, and the package
	/// and first-recharge flags are checked against _packageId.
	/// </summary>
	public void FinishPay(int diamond)
	{
		this._isChecking = false;
		this._orderResult = 1;
		
		GameManager.DynamicWin.CloseLoadingModule();
		this._isPaying = false;

		if (this._productCode == "com.brivonex.dalsarex3d.dpack1") {
			SingletonBase<SystemActivityManager>.getInstance().SetVipBuy(1);
		}
		else if (this._productCode == "com.brivonex.dalsarex3d.dpack2") {
			SingletonBase<SystemActivityManager>.getInstance().SetVipBuy(2);
		}
		else if (this._productCode == "com.brivonex.dalsarex3d.dpack3") {
			SingletonBase<SystemActivityManager>.getInstance().SetVipBuy(3);
		}
		
		GameManager._Player.LimitedPackage.CheckBuy(this._packageId);
		// On the review server, DreamSky removes the bought entry from the diamond list when it
		// cost at most 1.0.
		if (GameManager.publisher == Publisher.DreamSky && GameManager.serverType == ServerType.AppReview) {
			if (this._dataRmb != null && this._dataRmb.rmb <= 1.0f) {
				GameManager._Player.DiamondStoreList.Remove(this._dataRmb);
				StoreView view = LuaCavManager.Current.csharpScript as StoreView;
			}
		}
		
		// A plain diamond purchase (package 0) marks the store for refresh outside review. When
		// GameManager's package id is 141, the store is also refreshed, the id is reset to 0 and
		// RemovePackage is set.
		if (_packageId == 0 && GameManager.serverType != ServerType.AppReview) {
			GameManager.isRefreshStoreView = true;
		}
		
		if (SingletonBase<GameManager>.getInstance().PackageId == 141 ) {
			GameManager.isRefreshStoreView = true;
			SingletonBase<GameManager>.getInstance().PackageId = 0;
			SingletonBase<GameManager>.getInstance().RemovePackage = true;
		}
		
		// 首次充值
		GameManager._Player.flagInfo.CheckFirstRechargeBuy(this._packageId);
		
		DataPackage dataPackage = SingletonBase<ConfigDataModel>.getInstance().GetPackage(_packageId);
		// A type 8 package bought during a fight updates the respawn price right away.
		if (dataPackage != null && dataPackage.packageType == 8) {
			if (GameManager.CurrState == GameStateType.GameFight) {
				RaceScene.getInstance().UpdateRespawnPrice();
			}
		}
		
		SingletonBase<SystemActivityManager>.getInstance().PackageBuyOk(_packageId);
	}
	
	public void DoingPay()
	{
		this._isChecking = false;
		// Starts the delayed server result request.
		StartCoroutine(PayResultCoroutine());
	}
	
	public void LoginYSDK(int loginSubType)
	{

		_bridge.Call("LoginYSDK", loginSubType);

	}
	
	public void LogoutYSDK()
	{

		_bridge.Call("LogoutYSDK");

	}
	
	public bool IsAuthed()
	{

		return _bridge.Call<bool>("IsAuthed");

	}
	
	public bool CheckClientInstalled(int loginSubtype)
	{
		return false;
	}
	
	public string GetChannelId()
	{
		return _bridge.Call<string>("GetChannelId");
	}
	
	public bool LoginDS(int loginSubtype)
	{
		// Returns false without calling the native login when subtype 2 fails the client check.
		// CheckClientInstalled returns false for every input, so subtype 2 always stops here with
		// the tip.
		if (loginSubtype == 2 && !CheckClientInstalled(loginSubtype)) {
			string msg = string.Format("登录失败，未安装{0}客户端", TranslateLoginSubType(loginSubtype));
			LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg(msg));
			return false;
		}
		DlogCustomEvent("登录游戏", loginSubtype.ToString(), string.Empty, string.Empty);
		_bridge.Call("LoginDS", loginSubtype, GameManager.isYSDK);
		return true;
	}
	
	public void BindDS(int loginSubtype)
	{
		// Once the game has run for more than 2 s, calls within 2 s of the last bind are dropped.
		// For example, with a last bind at 10.0, a call at 11.5 is dropped and a call at 12.1 goes
		// ahead. While Time.time is at most 2, the throttle is skipped.
		if ((UnityEngine.Time.time > 2) && (UnityEngine.Time.time - this._bindTime < 2)) {
			// 离上次绑定操作至少2秒以上
			return;
		}
		if (_bindTime == -1) {
			return;
		}
		if (loginSubtype == 2 && !CheckClientInstalled(loginSubtype)) {
			string msg = string.Format("绑定失败，未安装{0}客户端", TranslateLoginSubType(loginSubtype));
			LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg(msg));
			return;
		}
		_bindTime = UnityEngine.Time.time;
		_bridge.Call("BindDS", loginSubtype);
	}
	
	public void LogoutDS()
	{
		_bridge.Call("LogoutDS");
		// Lets the next successful login callback be handled again.
		this._isFinishAuth = false; // rewind
	}

	public void ExitDS()
	{
		_bridge.Call("ExitDS");
	}
	
	public void PauseDS()
	{

		_bridge.Call("PauseDS");

	}
	
	public void OpenSurvey()
	{
	}

	public void OpenGSD()
	{
		// The forum calls do nothing when GameManager.haveForum is false.
		if (!GameManager.haveForum) {
			return;
		}
		_bridge.Call("openGSD");
	}
	// show bulletin board
	public void GSDMain()
	{
		if (!GameManager.haveForum) {
			return;
		}
		_bridge.Call("GSDRedDot");
		_bridge.Call("GSDOpenWindow");
	}

	public void GSDCancelWindow()
	{
		if (!GameManager.haveForum) {
			return;
		}
		_bridge.Call("GSDCancelWindow");
	}
	
	public bool isAdReady(int adType)
	{
		// Logs the type and reports no ad as ready for any type.
		Debug.Log("isAdReady=" + adType);
		return false;
	}
	public void PlayAdDelay(ADType adType, float delay)
	{
		StartCoroutine(PlayAdDelayCoroutine(adType, delay));
	}

	public void CallCustomerService() {
		_bridge.Call("CallNumber", "4000000000");
	}
	
	private IEnumerator PlayAdDelayCoroutine(ADType adType, float delay)
	{
		// Runs on this object through StartCoroutine, so destroying the object cancels any pending
		// ad.
		yield return new WaitForSeconds(delay);
		PlayAd(adType);
	}

	// 激活视频广告播放
	public void PlayAd(ADType adType) {
		// Each ADType maps to one ad block id; the listener set up in Init matches the same ids to
		// decide the reward. A type with no mapping shows nothing.
		if (adType == ADType.HomeDiamond) {
			AggregationVideoAd.Show ("MC40NDYxODMwMCAxNDgxNzk-dW5kZWZp");
		} else if (adType == ADType.Respawn) {
			// 复活
			AggregationVideoAd.Show ("MC44NTE5MDQwMCAxNDgxNzk-dW5kZWZp");
		} else if (adType == ADType.HomeAp) {
			AggregationVideoAd.Show ("MC4xMjg3MDYwMCAxNDg0MTE-RkJBMjRB");
		} else if (adType == ADType.LevelDiamond) {
			AggregationVideoAd.Show ("MC44MTIzNzMwMCAxNDg0MTE-RkJBMjRB");
		} else if (adType == ADType.LevelAp) {
			AggregationVideoAd.Show ("MC42NTY2MDUwMCAxNDg0MTE-RkJBMjRB");
		} else if (adType == ADType.StoreDiamond) {
			// 商店看视频点钻石
			AggregationVideoAd.Show ("MC4yNTY4OTQwMCAxNDg0MTE-RkJBMjRB");
		}
	}
	
	public int GetSoundOn()
	{
		return _bridge.Call<int>("getSoundOn");
	}
	
	public void DlogPay(int diamond, int totalDiamond, float money)
	{
		// The order string is the product code and package id joined by a comma, for example
		// code,0. The money value is sent as an int in hundredths, so 6.0 becomes 600.
		string order = this._productCode + "," + this._packageId;
		_bridge.Call("dlogPay", diamond, totalDiamond, (int)(money * 100.0f), order);
	}
	
	public void DlogBuy(int itemType, int itemId, int count, int totalCount, int diamond, int totalDiamond, string ext = " ")
	{
		// level 统一用表格等级标准
		_bridge.Call("dlogBuy", itemType, itemId, count, totalCount, diamond, totalDiamond, GameManager._Player.GetMaxLvRabbit().NowLv, ext);
	}
	
	public void DlogLoadingComplete(int loadingTime)
	{
		_bridge.Call("dlogLoadingComplete", loadingTime);
	}
	
	public void DlogLoginGame(string playerId, string playerName) {
		_bridge.Call ("dlogLoginGame", playerId, playerName);
	}
	
	public void DlogRound(int battleId, int battleType, int score, int roundTime, bool result, int rank, int gold, string extStr)
	{
		_bridge.Call("dlogRound", battleId, battleType, score, roundTime, result ? 1 : 0, rank, gold, extStr);
	}
	
	public void DlogCustomEvent(string eventId, string param = "", string paramValue = "", string extStr = "")
	{
		// DS
		if (GameManager.publisher != Publisher.DreamSky) {
			return;
		}
		
		_bridge.Call("dlogCustomEvent", eventId, param, paramValue, extStr);
	}
	
	public void DlogUIEnterEvent(string rootType, string param = "")
	{
		// DS
		if (GameManager.publisher != Publisher.DreamSky) {
			return;
		}
		
		DlogCustomEvent("dlog_进入" + rootType, param, string.Empty, string.Empty);
	}
	
	/// <summary>
	/// Only the listed root types are logged. The event name is GameManager's name for the root,
	/// with the prefix that DlogUIEnterEvent adds.
	/// </summary>
	public void UIEnterEvent(UIRootType rootType, string param = "")
	{
		string ext = string.Empty;
		switch (rootType) {
		case UIRootType.Rabbit:
		case UIRootType.Level:
		case UIRootType.Rank:
		case UIRootType.Endless:
		case UIRootType.PopMail:
		case UIRootType.Mall:
		case UIRootType.FirstRecharge:
		case UIRootType.TreasureMain:
		case UIRootType.CakeReady:
		case UIRootType.Core:
		case UIRootType.PieceMain:
		case UIRootType.MultiplayerMain:
			ext = SingletonBase<GameManager>.getInstance ().GetRootName (rootType);
			DlogUIEnterEvent (ext, param);
			break;
		default:
			break;
		}
	}
	
	public void ShareContent(PlatformType sharePlatform)
	{
		// Takes a screenshot first; DoShare waits for it to finish before sharing.
		CaptureCam.getInstance().Capture();
		StartCoroutine(this.DoShare(sharePlatform, null));
	}
	
	/// <summary>
	/// With text null, polls every 0.5 s until CaptureCam reports isCaptureDone, then shares the
	/// fixed ScreenShot.png path in the screenshot folder. The outcome comes back through
	/// _BPCallback as act 5.
	/// </summary>
	private IEnumerator DoShare(PlatformType sharePlatform, string text)
	{
		bool isPic = false;
		if (text == null) {
			isPic = true;
			while (!CaptureCam.getInstance().isCaptureDone) {
				yield return new WaitForSeconds(0.5f);
			}
		}
		
		string imagePath = GlobalConstant.SCREENSHOT_FOLDER + "ScreenShot.png";
		_bridge.Call("ShareWechat", imagePath);

	}
	
	private void DoShareResult(bool isSuccess)
	{
		Debug.Log ("dev DoShareResult " + isSuccess);
		if (isSuccess) {
			GameManager.ShareResultOk();
		} else {
			GameManager.ShareFail();
		}
	}
	
	public void ShowReviewTip()
	{
		// Shows the guest-mode warning only once, on the review server, with loginSubType 1 and no
		// saved flag. While the rookie guide is showing, it returns before setting the flag, so a
		// later call tries again.
		if (GameManager.serverType == ServerType.AppReview && this.loginSubType == 1) {
			int haveTip = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_REVIEW_TIP);
			if (haveTip == 0) {
				if (RookieGuideManager.Instance.IsRookieGuideShow()) return;

				string reviewText = "敬爱的玩家，您正在使用游客模式进行游戏，游客模式下的游戏数据（包含付费数据）会在删除游戏、更换设备后清空。为了保障您的虚拟财产安全，以及让您获得更完善的游戏体验，我们建议您使用帐号登录进行游戏——《冷兔快跑》运营团队";
				LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg(reviewText));
				PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_REVIEW_TIP, 1);
				PlayerPrefs.Save();
			}		
		}
	}
	
	/// <summary>
	/// Schedules a notification for 12:15 local time, deltaDay days after today, with the delay
	/// given in seconds from now. For example, at 09:00 with deltaDay 1 the delay is 27 h 15 min,
	/// or 98100 s.
	/// </summary>
	public void AddLocalNotification(string content, int deltaDay){
		int year, month, day;
		year = DateTime.Now.Year;
		month = DateTime.Now.Month;
		day = DateTime.Now.Day;
		DateTime start = new DateTime(year, month, day, 12, 15, 0);
		start = start.AddDays(deltaDay);
		TimeSpan ts = start - DateTime.Now;
		LocalNotification.SendNotification(_localNotificationId++, (long)ts.TotalSeconds, "冷兔快跑", content, new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon", LocalNotification.NotificationExecuteMode.Inexact);
	}

}
