// Stand-in for ShareSDK's Unity plug-in (cn.sharesdk.unity3d): sign-in and sharing answer through the registered handlers without leaving the machine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    // ShareSDK's platform numbers (the game stores them in PlayerPrefs and casts them back).
    public enum PlatformType
    {
        Unknown = 0,
        SinaWeibo = 1,
        WeChat = 22,
        WeChatMoments = 23,
        QQ = 24,
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3,
    }

    public class ShareContent
    {
        private readonly Hashtable _content = new Hashtable();

        public void SetText(string text) { _content["text"] = text; }
        public void SetImagePath(string imagePath) { _content["imagePath"] = imagePath; }
        public void SetTitle(string title) { _content["title"] = title; }
        public void SetDesc(string desc) { _content["desc"] = desc; }
        public void SetUrl(string url) { _content["url"] = url; }
        public void SetSite(string site) { _content["site"] = site; }
        public void SetShareType(int shareType) { _content["type"] = shareType; }

        internal Hashtable GetContent() { return _content; }
    }

    // The sign-in service is outside: the account it hands back is the one the player program was started with
    // (its --account option, passed on in the environment variable GAME_ACCOUNT); with none, sign-in is cancelled.
    // Answers come on the next frame, as the native SDK's callbacks do.
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;
        public EventHandler getFriendsHandler;
        public EventHandler followFriendHandler;
        public EventHandler refreshTokenHandler;

        private readonly HashSet<PlatformType> _authorized = new HashSet<PlatformType>();
        private int _reqID;

        private static string Account
        {
            get
            {
                string account = Environment.GetEnvironmentVariable("GAME_ACCOUNT");
                return string.IsNullOrEmpty(account) ? null : account;
            }
        }

        // The stand-in's sign-in service plays every platform's client app.
        public bool IsClientValid(PlatformType platform)
        {
            return platform != PlatformType.Unknown;
        }

        public bool IsAuthorized(PlatformType platform)
        {
            return _authorized.Contains(platform);
        }

        public int Authorize(PlatformType platform)
        {
            return SignIn(platform, () => authHandler);
        }

        public int GetUserInfo(PlatformType platform)
        {
            return SignIn(platform, () => showUserHandler);
        }

        public void CancelAuthorize(PlatformType platform)
        {
            _authorized.Remove(platform);
        }

        // The game's ShareSDK build refreshes the token of the platform signed in with last time.
        public void JokerRefreshToken(PlatformType platform)
        {
            SignIn(platform, () => refreshTokenHandler, ResponseState.Fail);
        }

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            int reqID = ++_reqID;
            Debug.Log("ShareSDK: shared to " + platform + ": " + MiniJSON.jsonEncode(content.GetContent()));
            StartCoroutine(Answer(() => shareHandler, reqID, ResponseState.Success, platform, new Hashtable()));
            return reqID;
        }

        private int SignIn(PlatformType platform, Func<EventHandler> handler, ResponseState noAccount = ResponseState.Cancel)
        {
            int reqID = ++_reqID;
            string account = Account;
            if (account == null || platform == PlatformType.Unknown)
            {
                StartCoroutine(Answer(handler, reqID, noAccount, platform, new Hashtable()));
                return reqID;
            }
            _authorized.Add(platform);
            StartCoroutine(Answer(handler, reqID, ResponseState.Success, platform, UserInfo(platform, account)));
            return reqID;
        }

        // The fields the game reads from a signed-in user, escaped as the SDK hands them over; no avatar or place is known.
        private static Hashtable UserInfo(PlatformType platform, string account)
        {
            string escaped = Uri.EscapeDataString(account);
            var user = new Hashtable
            {
                ["sdk_uid"] = escaped,
                ["sdk_nickname"] = escaped,
                ["sdk_gender"] = 2,
            };
            if (platform == PlatformType.SinaWeibo)
            {
                user["avatar_large"] = "";
                user["location"] = "";
            }
            else
            {
                // WeChat's head image URL ends in its size ("/0"), which the game replaces.
                user[platform == PlatformType.QQ ? "figureurl_qq_2" : "headimgurl"] = platform == PlatformType.QQ ? "" : "0";
                user["province"] = "";
                user["city"] = "";
            }
            return user;
        }

        private IEnumerator Answer(Func<EventHandler> handler, int reqID, ResponseState state, PlatformType platform, Hashtable data)
        {
            if (state == ResponseState.Fail)
            {
                data["error_code"] = -1;
                data["error_msg"] = "not signed in";
            }
            yield return null;
            EventHandler h = handler();
            if (h != null) h(reqID, state, platform, data);
        }
    }
}
