/*
 * Sends game requests to the server over HTTP with Unity's WWW, splits each reply into
 * length-prefixed messages and dispatches them by command id, and downloads config XML, patch
 * pieces and images. Each post overload starts a polling coroutine that waits for completion,
 * error or timeout and then hands the request and response to defaultCallback. defaultCallback
 * either retries the request, shows an error dialog, or parses the body and posts a notification
 * for each message. The failCount field is shared across all requests, and every send updates
 * GameManager's lastHttpTime.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Net;

/// <summary>
/// 与服务器进行HTTP连接的类
/// </summary>
public class HttpClient :SingletonBase<HttpClient>
{
	/// <summary>
	/// Size in bytes of the length prefix in front of each message in a reply body.
	/// </summary>
	private int PACK_HEAD_LENTH = 4;
	private string _streamUrl;
	/// <summary>
	/// Consecutive failures outside the Login state that were retried without asking the player;
	/// reset to 0 by any successful reply.
	/// </summary>
	private int failCount;
	private string _url;

	public string HttpUrl
	{
		get
		{
			return _url;
		}
	}

	/// <summary>
	/// Resolves the domain with a DNS lookup only to test that it resolves; if the lookup throws,
	/// an error dialog is shown and the ipUrl argument is used as the base instead. Either way both
	/// endpoint URLs are then built from the chosen base.
	/// </summary>
	public void SetServerUrl(string domainUrl, string ipUrl = "")
	{
		string fullDomain = BpUtil.RegexDomain(domainUrl);
		try
		{
			IPHostEntry info = Dns.GetHostEntry(fullDomain);
		}
		catch (Exception e)
		{
		    string tip = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("domain_fail_tip") + fullDomain + "\n" + e;
			MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg(tip);
			GameManager.DynamicWin.ShowServerModule(errorArg);
            GameManager.CurrEvent.enabled = true;
			domainUrl = ipUrl;
		}

		// Form requests go to this endpoint and binary ByteMessage requests go to _streamUrl.
		this._url = domainUrl + "/demo.do";
		this._streamUrl = domainUrl + "/level.lt";
	}

    /// <summary>
    /// 发出post请求让然后执行下面代码（回调）
    /// </summary>
    /// <param name="cmdId"></param>
    /// <param name="form"></param>
    /// <param name="isHeart"></param>
    /// <returns></returns>
    IEnumerator _postRoutine(short cmdId, WWWForm form, bool isHeart)
    {
        //发送
        WWW w = new WWW(_url, form);
        // Seconds spent waiting, summed from frame deltas, so the timeout follows game time rather
        // than wall-clock time.
        float t = 0;
        // wait until the download is done
        while (!w.isDone && w.error == null && t < GlobalConstant.SERVER_TIMEOUT)
        {
            t += Time.deltaTime;
            yield return 0;
        }
        // These commands get no callback at all, so neither their replies nor their errors or
        // timeouts go through defaultCallback.
        if (cmdId == CmdConstant.RACE_START || cmdId == CmdConstant.RACE_RUN || cmdId == CmdConstant.APP_PAUSE || cmdId == CmdConstant.APP_RESUME || cmdId == CmdConstant.RESUME_RUN)
        {
            //碰到下面请求，本底层不执行回调
            //宠物赛跑                            开始赛跑                           本地缓存数据发送          本地缓存数据恢复           
        }
        else if (!isHeart)// 心跳返回值不处理
            defaultCallback(cmdId, w, form, null);
        w.Dispose();
    }

	IEnumerator _postRoutine(short cmdId, ByteMessage bm, bool isHeart)
	{
		// Same flow as the form overload, but the raw bytes of the message are posted to the
		// stream endpoint.
		WWW w = new WWW(_streamUrl, bm.getData());
		float t = 0;
		// wait until the download is done
		while (!w.isDone && w.error == null && t < GlobalConstant.SERVER_TIMEOUT)
		{
			t += Time.deltaTime;
			yield return 0;
		}
		if (cmdId == CmdConstant.RACE_START || cmdId == CmdConstant.RACE_RUN || cmdId == CmdConstant.APP_PAUSE || cmdId == CmdConstant.APP_RESUME || cmdId == CmdConstant.RESUME_RUN)
		{
		}
		else if (!isHeart)// 心跳返回值不处理
			defaultCallback(cmdId, w, null, bm);

		w.Dispose();
	}

	/// <summary>
	/// 发送Http请求
	/// </summary>
	/// <param name="args">请求的参数</param>
	/// <param name="cmdId">命令Id</param>
	/// <param name="para">服务器返回处理方法中的变长参数</param>
	public void post(Hashtable args, short cmdId, object para = null)
	{
        // Registers the command and its extra parameter with ServerLoadingManager before sending;
        // the reply handler later reads that parameter, and defaultCallback removes the entry when
        // a message with this id arrives.
        SingletonBase<ServerLoadingManager>.getInstance().AddServerCmd(cmdId, para);
		post(args);
	}
	/// <summary>
	/// 发送Http请求
	/// </summary>
	/// <param name="args">请求的参数</param>
	public void post(Hashtable args)
	{
		WWWForm form = new WWWForm();
		// Set to true only when the "actId" field equals CmdConstant.HeartHttp; the reply to such
		// a request is dropped without a callback.
		bool bIsHeart = false;	// 心跳返回值不处理
		short cmdId = 0;
		if (args != null)
		{
			foreach (DictionaryEntry item in args)
			{
				string key = (string)item.Key;
				string strValue;
				if (item.Value != null)
					strValue = item.Value.ToString();
				else
					strValue = string.Empty;
				form.AddField(key, strValue);
				//添加心跳返回值不处理
				if (key == "actId")
				{
					// If "actId" is missing or not a valid short, cmdId stays 0 and the request is
					// still sent.
					Int16.TryParse(strValue, out cmdId);
					if (strValue == CmdConstant.HeartHttp.ToString())
						bIsHeart = true;
				}
			}
		}
		StartCoroutine(_postRoutine(cmdId, form, bIsHeart));
		SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
	}

	public void post(ByteMessage bm, short cmdId, object para = null)
	{
        SingletonBase<ServerLoadingManager>.getInstance().AddServerCmd(cmdId, para);
		StartCoroutine(_postRoutine(cmdId, bm, false));
		SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
	}

	public void post(ByteMessage bm)
	{
		// The command id comes from the message's own actId, and nothing is registered with
		// ServerLoadingManager.
		StartCoroutine(_postRoutine(bm.actId, bm, false));
		SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
	}

    /// <summary>
    /// 继续和服务器通信
    /// </summary>
    /// <param name="reqCmdId"></param>
    /// <param name="www"></param>
    /// <param name="form"></param>
    /// <param name="reqBm"></param>
	public void defaultCallback(short reqCmdId ,WWW www, WWWForm form, ByteMessage reqBm)
	{
        //如果返回的有异常信息，显示错误界面
		if (www.error != null)
		{
			// HTTP 500 errors never touch failCount. During Login they are retried silently; in
			// other states a dialog offers a manual retry.
			if (www.error.IndexOf("500 Internal Server Error") != -1)
			{
				if (GameManager.CurrState == GameStateType.Login)
				{
					if (form != null)
					{
                        StartCoroutine(_postRoutine(reqCmdId, form, false));
						SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
					}
					else if (reqBm != null)
					{
                        StartCoroutine(_postRoutine(reqCmdId, reqBm, false));
						SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
					}
				}
				else
				{
                    string strTip = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_timeout_error2") + "\n" + www.error;
                    MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg(strTip, ExtensionFunction.GetLanguage("try_again"), delegate()
                    {
                        if (form != null)
                        {
                            StartCoroutine(_postRoutine(reqCmdId, form, false));
                            SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
                        }
                        else if (reqBm != null)
                        {
                            StartCoroutine(_postRoutine(reqCmdId, reqBm, false));
                            SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
                        }

                    });
					GameManager.DynamicWin.ShowServerModule(errorArg);
					GameManager.CurrEvent.enabled = true;
				}
			}
			else if (GameManager.CurrState == GameStateType.Login)
			{
				if (form != null)
				{
                    StartCoroutine(_postRoutine(reqCmdId, form, false));
					SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
				}
				else if (reqBm != null)
				{
                    StartCoroutine(_postRoutine(reqCmdId, reqBm, false));
					SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
				}
			}
			else
			{
				// Tracing from failCount 0, failures raise the count 1, 2, 3, 4 with an automatic
				// retry each time. The fifth failure finds 4 > 3 and shows the dialog. The
				// dialog's retry does not reset the count, so each later failure shows the dialog
				// again until a reply succeeds.
				if (failCount > 3)
				{
                    string strTip = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_timeout_error0") + "\n" + www.error;
                    MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg(strTip, ExtensionFunction.GetLanguage("try_again"), delegate()
                    {
                        if (form != null)
                        {
                            StartCoroutine(_postRoutine(reqCmdId, form, false));
                            SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
                        }
                        else if (reqBm != null)
                        {
                            StartCoroutine(_postRoutine(reqCmdId, reqBm, false));
                            SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
                        }

                    });
					GameManager.DynamicWin.ShowServerModule(errorArg);
					GameManager.CurrEvent.enabled = true;
				}
				else
				{
					if (form != null)
					{
						StartCoroutine(_postRoutine(reqCmdId, form, false));
						SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
					}
					else if (reqBm != null)
					{
						StartCoroutine(_postRoutine(reqCmdId, reqBm, false));
						SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
					}
					++failCount;
				}
			}
		    if (GameManager.publisher == Publisher.QuaveLor)
		    {
		        BpBridge.getInstance().DlogCustomEvent("请求失败", reqCmdId.ToString(), string.Empty, string.Empty);
		    }
		}
		else if (!www.isDone)
		{
			if (GameManager.CurrState == GameStateType.Login)
			{
				if (form != null)
				{
                    StartCoroutine(_postRoutine(reqCmdId, form, false));
					SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
				}
                else if (reqBm != null)
                {
                    StartCoroutine(_postRoutine(reqCmdId, reqBm, false));
                    SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
                }
			}
			else 
			{
                MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg("tip_timeout_error1", ExtensionFunction.GetLanguage("try_again"), delegate()
                {
                    if (form != null)
                    {
                        StartCoroutine(_postRoutine(reqCmdId, form, false));
                        SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
                    }
                    else if (reqBm != null)
                    {
                        StartCoroutine(_postRoutine(reqCmdId, reqBm, false));
                        SingletonBase<GameManager>.getInstance().lastHttpTime = Time.time;
                    }

                });
				GameManager.DynamicWin.ShowServerModule(errorArg);
				GameManager.CurrEvent.enabled = true;
			}
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                BpBridge.getInstance().DlogCustomEvent("请求超时", reqCmdId.ToString(), string.Empty, string.Empty);
            }
		}
		else
		{
			// The body is a sequence of [4-byte length][payload] records, and the length is
			// decoded by BitConverter in the machine's byte order. For example, 19 bytes holding a
			// length of 6, six payload bytes, a length of 5 and five payload bytes give two
			// messages, with idx moving 0 → 10 → 19.
			byte[] bytes = www.bytes;
			int count = 0;//计数器：同一个http数据包中的命令数
			//循环读取数据包中的消息
			for (int idx = 0; idx < bytes.Length; )
			{
				// A short trailing fragment, a negative length, or a length past the end of the
				// body stops parsing, and the messages already dispatched stay dispatched.
				if (bytes.Length - idx < PACK_HEAD_LENTH)
					break;
				byte[] byteLength = new byte[PACK_HEAD_LENTH];
				Array.Copy(bytes, idx, byteLength, 0, PACK_HEAD_LENTH);//命令长度
				int pkgLength = BitConverter.ToInt32(byteLength, 0);

				int valueIdx = idx + PACK_HEAD_LENTH;
				if (pkgLength < 0 || pkgLength > bytes.Length - valueIdx)
					break;
				byte[] retBytes = new byte[pkgLength];
				Array.Copy(bytes, valueIdx, retBytes, 0, pkgLength);

				//获取协议ID
				ByteMessage bm = new ByteMessage(retBytes);
				// The first short of each payload is its command id, and the notification's
				// ByteMessage is left positioned just after it for the handler.
				short cmdId = bm.readShort();
				bm.actId = cmdId;//激活报文
				short id = bm.actId;//读取报文ID
				Hashtable hashtable = new Hashtable();
				hashtable["data"] = bm;

				//根据ID获得命令名
				string cmd = CmdMessage.getCmd(id);
				// An exception thrown by a handler is reported together with the raw payload and
				// does not stop the loop, so later messages in the same body are still dispatched.
				try
				{
					if (cmd != null)
						SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(id, cmd, new Notification(this, cmd, hashtable));
				}
				catch (Exception e)
				{
					Message_Game.SendGameException("error cmdId=" + id + " message=" + cmd + " e=" + e, retBytes);
				}
                // The pending command is removed even when the id has no name or its handler
                // threw.
                SingletonBase<ServerLoadingManager>.getInstance().RemoveServerCmd(id);
				count++;
				//下一个命令的开始位置
				idx = idx + pkgLength + PACK_HEAD_LENTH;
			}
			failCount = 0;
		}
	}
	public void DownloadXml(string downloadUrl, LoginScene.onUpdateInfo cb)
	{
		StartCoroutine(DoDownloadXml(downloadUrl, cb));
	}

    /// <summary>
    /// Polls every 0.01 s with no timeout. On success the response text goes to the callback; on
    /// error the callback is never invoked.
    /// </summary>
    private IEnumerator DoDownloadXml(string downloadUrl, LoginScene.onUpdateInfo cb)
	{
        //发起下载
		WWW w = new WWW(downloadUrl);
        // wait until the download is done
        while (!w.isDone && w.error == null)
        {
            yield return new WaitForSeconds(0.01f);
        }
		if (w.error != null)
		{
			// During Login the dialog offers to reconnect; in other states its only action quits
			// the app.
			if (GameManager.CurrState == GameStateType.Login)
			{
                string strTip = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_timeout_error2") + "\n" + w.error;
                MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg(strTip, ExtensionFunction.GetLanguage("btn_reconnect"), GameManager.ReconnectServer);
                GameManager.DynamicWin.ShowServerModule(errorArg);
			}
			else
			{
                string strTip = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_timeout_error2") + "\n" + w.error;
                MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg(strTip, GameManager.QuitApp);
                GameManager.DynamicWin.ShowServerModule(errorArg);
                GameManager.CurrEvent.enabled = true;
			}
		}
		else if (w.isDone)
		{
			byte[] info = w.bytes;
			cb.Invoke(w.text);
		}
	}

    public void Download(PatchPieceInfo pp, LoginScene.onPatchPieceDL cb)
	{
		StartCoroutine(DoDownload(pp, cb));
	}

	IEnumerator DoDownload(PatchPieceInfo pp, LoginScene.onPatchPieceDL cb)
	{
		int speed = 0;
        // A query string built from GameManager.patchRandom is appended to the piece URL.
        WWW w = new WWW(pp.patchPieceUrl + "?" + GameManager.patchRandom);
		float lastProgress = 0;
		while (!w.isDone && w.error == null)
		{
			// Speed is estimated once per second from the progress delta. For example, progress
			// going from 0.2 to 0.3 on a fileSize of 2,048,000 gives ceil(0.1 × 2,048,000 / 1024)
			// = 200.
			speed = (int)(Mathf.Ceil((w.progress - lastProgress)*pp.fileSize / 1024));
			lastProgress = w.progress;
			cb(w.progress, speed, pp);
			yield return new WaitForSeconds(1);
		}
		// A network error shows a dialog and does not invoke cb, so the caller gets no completion
		// signal.
		if (w.error != null)
		{
			if (GameManager.CurrState == GameStateType.Login)
			{
                string strTip = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_timeout_error2") + "\n" + w.error;
                MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg(strTip, ExtensionFunction.GetLanguage("btn_reconnect"), GameManager.ReconnectServer);
                GameManager.DynamicWin.ShowServerModule(errorArg);
			}
			else
			{
                string strTip = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_timeout_error2") + "\n" + w.error;
                MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg(strTip, GameManager.QuitApp);
                GameManager.DynamicWin.ShowServerModule(errorArg);
			}
		}
		else if (w.isDone)
		{
			byte[] info = w.bytes;
			if (info.Length != 0)
			{
				// The file is written to disk before the hash check, so a mismatched piece is
				// still saved.
				BpUtil.WriteFile(GlobalConstant.PATCH_FILE_FOLDER, pp.fileName, info);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(info);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    // The MD5 is formatted as lowercase hex, and the comparison with pp.md5 is
                    // case-sensitive.
                    sb.Append(retVal[i].ToString("x2"));
                }
                if (pp.md5 == sb.ToString())
                {
                    // Callback codes: the final progress means success, -3 means an MD5 mismatch,
                    // and -1 means an empty body.
                    cb(w.progress, speed, pp);
                }
                else
                {
                    cb(-3, speed, pp);
                }
			}
			else
			{
                cb(-1, speed, pp);
			}
		}
		else
		{
            cb(-1, speed, pp);
		}
	}


	#region 异步下载远端图片
	public void DownloadImg(DownloadImgInfo imgInfo)
	{
		StartCoroutine(DoDownloadImg(imgInfo));
	}
	IEnumerator DoDownloadImg(DownloadImgInfo imgInfo)
	{
		WWW w = new WWW(imgInfo.url);
		// wait until the download is done
		while (!w.isDone && w.error == null)
		{
			yield return new WaitForSeconds(0.01f);
		}
		// isDownloadDone is set on both success and error, so it marks that the download finished,
		// not that it succeeded.
		if (w.error == null)
		{
			if (w.isDone)
			{
				byte[] picBytes = w.bytes;
				BpUtil.WriteFile(imgInfo.filePath, picBytes);
				imgInfo.isDownloadDone = true;
			}
		}
		else
		{
			imgInfo.isDownloadDone = true;
		}
	}
 
	#endregion
}
