using System.Collections;
using UnityEngine;

/// <summary>
/// QQ游戏大厅桥接：大厅以 ID=openId,Key=openKey,PROCPARA=... 启动游戏（LoginScene读入OpenInfo）。
/// 只有QQ大厅版本(Publisher.QQClient)会调用到大厅的服务；其它版本这些调用什么都不做。
/// 用户信息、在线状态与支付经游戏服务器转到大厅开放接口，客户端不持有任何密钥。
/// </summary>
public class QQBP
{
	public class QQClientEnterInfo
	{
		public string openId = string.Empty;
		public string openKey = string.Empty;
		public string procpara = string.Empty;

		public bool OpenValible()
		{
			return !string.IsNullOrEmpty(openId) && !string.IsNullOrEmpty(openKey);
		}
	}

	public class UserInfo
	{
		public string nickname = string.Empty;
		public string figureurl = string.Empty;
		public bool is_blue_vip;
		public QQBlueVipInfo blueVipInfo = new QQBlueVipInfo();
	}

	// The hall's Blue VIP page (the same page QQCheckInView opens).
	private const string BLUE_VIP_URL = "http://gamevip.qq.com/index.shtml?ADTAG=VIP.WEB.LTKP";

	public static bool QQPayOk;
	public static bool QQPayWait;

	private static QQBP instance;

	public QQClientEnterInfo OpenInfo = new QQClientEnterInfo();
	public UserInfo QQUserInfo = new UserInfo();
	public float RewardRate = 1f;
	public int TmpQQCheckInVipLv;

	public static QQBP getInstance()
	{
		if (instance == null)
		{
			instance = new QQBP();
		}
		return instance;
	}

	private static bool IsQQClient
	{
		get { return GameManager.publisher == Publisher.QQClient; }
	}

	// After the patch step: the hall has already signed the player in, so the login starts from its user info.
	public static void QQLogin()
	{
		if (!IsQQClient || !getInstance().OpenInfo.OpenValible())
		{
			return;
		}
		getInstance().SendUserInfoMsg();
	}

	public void SendUserInfoMsg()
	{
		if (!IsQQClient)
		{
			return;
		}
		Hashtable ht = new Hashtable();
		ht.Add("actId", CmdConstant.QQ_GET_USER_INFO.ToString());
		ht.Add("OPENID", OpenInfo.openId);
		ht.Add("OPENKEY", OpenInfo.openKey);
		ht.Add("PROCPARA", OpenInfo.procpara);
		HttpClient.getInstance().post(ht, CmdConstant.QQ_GET_USER_INFO, null);
	}

	// Reply to QQ_GET_USER_INFO: b result, str nickname, str figureurl, b is_blue_vip, QQBlueVipInfo; then the game login.
	public static void OnQQUserInfoRcv(Notification notify)
	{
		ByteMessage bm;
		if (!MessageUtil.PackNormalMessage(out bm, notify))
		{
			return;
		}
		QQBP qq = getInstance();
		qq.QQUserInfo.nickname = bm.readString();
		qq.QQUserInfo.figureurl = bm.readString();
		qq.QQUserInfo.is_blue_vip = bm.readByte() == 1;
		qq.QQUserInfo.blueVipInfo = new QQBlueVipInfo(bm);
		Message_Login.SendQQRoleLoginMsgOneKey(qq.OpenInfo.openId);
	}

	// Keeps the hall's on-line state with each server time sync.
	public static void SyncQQOnLine()
	{
		if (!IsQQClient || string.IsNullOrEmpty(GameManager._Player.PlayerId))
		{
			return;
		}
		Hashtable ht = MessageUtil.PackHashMessageBase(CmdConstant.QQ_IS_LOGIN);
		ht.Add("OPENID", getInstance().OpenInfo.openId);
		ht.Add("OPENKEY", getInstance().OpenInfo.openKey);
		HttpClient.getInstance().post(ht);
	}

	// Pays through the hall; Message_Pay.OnQQpayRcv sets QQPayOk/QQPayWait from the result.
	public static void QQRMBPurchase(string payId, string rmb)
	{
		if (!IsQQClient)
		{
			return;
		}
		QQPayOk = false;
		QQPayWait = true;
		Hashtable ht = MessageUtil.PackHashMessageBase(CmdConstant.PayQQ);
		ht.Add("OPENID", getInstance().OpenInfo.openId);
		ht.Add("OPENKEY", getInstance().OpenInfo.openKey);
		ht.Add("payId", payId);
		ht.Add("rmb", rmb);
		HttpClient.getInstance().post(ht, CmdConstant.PayQQ, null);
	}

	public static void QQBlueVip()
	{
		if (!IsQQClient)
		{
			return;
		}
		Application.OpenURL(BLUE_VIP_URL);
	}
}
