/*
 * Shared helpers for request building and reply decoding. Outgoing form requests always carry
 * "actId" and "userId", and sending throws before any request if the player id is empty. Incoming
 * replies begin with a result byte that the Pack helpers consume, leaving the ByteMessage
 * positioned at the payload for the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 消息打包、解包工厂类
/// </summary>
public static class MessageUtil
{
	static Dictionary<short, Action> onLuaCallbackCtrl = new Dictionary<short, Action>(); 

	#region 通用数据包解体方法
	/// <summary>
	/// 普通数据包解体方法，服务器端处理并返回不是true就是false
	/// </summary>
	/// <param name="bm">返回的消息类型</param>
	/// <param name="notify">发送过来的消息包</param>
	/// <returns>处理结果：0-isFalse;1-isTrue</returns>
	public static bool PackNormalMessage(out ByteMessage bm, Notification notify)
	{
		// Consumes the result byte; only 1 counts as success, and any other value returns false
		// with the rest of the message unread.
		bm = (ByteMessage)notify.GetBm();
		byte bResult = bm.readByte();
		//只要不是1就是狗屎
		bool returnValue = (bResult == 1);
		return returnValue;
	}

	/// <summary>
	/// 解析服务器返回的状态消息，1为通过，2为未处理， 4为错误
	/// </summary>
	/// <param name="bm"></param>
	/// <returns></returns>
	public static bool PackStatusMessage(out ByteMessage bm, Notification notify)
	{
		bm = (ByteMessage)notify.GetBm();
		return PackStatusMessage(bm) == 1;
	}

	/// <summary>
	/// 解析服务器返回的状态消息，1为通过，2为未处理， 4为错误
	/// </summary>
	/// <param name="bm"></param>
	/// <returns></returns>
	public static int PackStatusMessage(ByteMessage bm)
	{
		// A result of 4 carries an extra int string id that is read and shown as a 2-second tip;
		// other values carry nothing extra.
		byte bResult = bm.readByte();
		if (bResult == 4)// 4为错误，读取异常提示并弹窗
		{
			int stringId = bm.readInt();
            GameManager.DynamicWin.ShowTips(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(stringId.ToString()), 2.0f);
		}
		return bResult;
	}

	/// <summary>
	/// 解析异常状态消息，异常ID
	/// </summary>
	/// <param name="bm"></param>
	/// <returns></returns>
	public static int PackEroMessage(ByteMessage bm)
	{
		int errId = bm.readInt();
		return errId;
	}

	public static void OnLua(object luaFunc, params object[] para)
	{
	}
	#endregion

	#region Message通用处理方法
	/// <summary>
	/// 共通
	/// </summary>
	/// <param name="cmdId"></param>
	/// <returns></returns>
	public static Hashtable PackHashMessageBase(short cmd)
	{
		Hashtable returnValue = new Hashtable();

		// Throws instead of sending a request with an empty user id.
		if (string.IsNullOrEmpty(GameManager._Player.PlayerId))
		{
			throw new Exception("Null PlayerId write in hash");
		}

		returnValue.Add("actId", cmd.ToString());
		returnValue.Add("userId", GameManager._Player.PlayerId);

		return returnValue;
	}

    public static void Post(short cmd, Hashtable hash = null, object param = null)
    {
        if (hash == null)
        {
            hash = new Hashtable();
        }
        if (string.IsNullOrEmpty(GameManager._Player.PlayerId))
        {
            throw new Exception("Null PlayerId write in hash");
        }

        // Hashtable.Add throws if the caller's hash already contains "actId" or "userId".
        hash.Add("actId", cmd.ToString());
        hash.Add("userId", GameManager._Player.PlayerId);
        SingletonBase<HttpClient>.getInstance().post(hash, cmd, param);
    }

	#endregion
}
