/*
 * Shows the login screen. In Start it wires each button to LoginScene's Login, passing a numeric
 * code and either the typed id or an empty string. Each render picks which panel and which social
 * buttons are visible from LoginScene's login-id flag and GameManager's publisher and platform,
 * then renders through the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LoginView : UIScriptBase
{
    public GameObject devGo;
    public GameObject prodGo;
    public GameObject appStoreGo;
    public GameObject tmgpGo;

    public InputField inputFieldLoginId;
    public SingleUIResponse btnLogin;
    public SingleUIResponse btnScreen;
    public SingleUIResponse btnWechat;
    public SingleUIResponse btnQQ;
    public SingleUIResponse btnSinaweibo;
    public SingleUIResponse btnUUID;

    void Start()
    {
        btnLogin.AddEvent(OnBtnLoginClick, EventTriggerType.PointerClick);
        btnWechat.AddEvent(OnBtnWechatClick, EventTriggerType.PointerClick);
        btnQQ.AddEvent(OnBtnQQClick, EventTriggerType.PointerClick);
        btnSinaweibo.AddEvent(OnBtnSinaweiboClick, EventTriggerType.PointerClick);
        btnUUID.AddEvent(OnBtnUUIDClick, EventTriggerType.PointerClick);
        btnScreen.AddEvent(OnBtnScreenClick, EventTriggerType.PointerClick);
    }

    protected override void ImplentOnRender()
    {
        // Login-id mode and the NoSDK publisher give the same result: the dev panel is shown, and
        // the id saved under "loginUId" is restored into the input field if that key exists.
        if (LoginScene.getInstance().isLoginId)
        {
            devGo.SetActive(true);
            prodGo.SetActive(false);
            appStoreGo.SetActive(false);
            tmgpGo.SetActive(false);
            if (PlayerPrefs.HasKey("loginUId"))
            {
                inputFieldLoginId.text = PlayerPrefs.GetString("loginUId");
            }
        }
        else if(GameManager.publisher == Publisher.NoSDK)
        {
            devGo.SetActive(true);
            prodGo.SetActive(false);
            appStoreGo.SetActive(false);
            tmgpGo.SetActive(false);
            if (PlayerPrefs.HasKey("loginUId"))
            {
                inputFieldLoginId.text = PlayerPrefs.GetString("loginUId");
            }
        }
      	else if(GameManager.publisher == Publisher.QuaveLor)
        {
            // For this publisher the dev, prod and tmgp panels are always hidden. The app-store
            // panel is shown only on iOS; the YSDK branch leaves it as it was.
            devGo.SetActive(false);
            prodGo.SetActive(false);
            tmgpGo.SetActive(false);

            if (GameManager.isIOS)
            {
                appStoreGo.SetActive(true);
                btnQQ.gameObject.SetActive(true);
                btnSinaweibo.gameObject.SetActive(true);
                btnUUID.gameObject.SetActive(true);
				// WeChat is hidden when the server type is AppReview or when openWechatLogin is
				// off.
				if(GameManager.serverType == ServerType.AppReview || !GameManager.openWechatLogin)
				{
					btnWechat.gameObject.SetActive(false);
				}
				else
				{
					btnWechat.gameObject.SetActive(true);
				}
            }
            else if (GameManager.isYSDK)
            {
                btnQQ.gameObject.SetActive(true);
                btnWechat.gameObject.SetActive(true);
                btnUUID.gameObject.SetActive(true);
                btnSinaweibo.gameObject.SetActive(false);
            }
            else
            {
                // Neither iOS nor YSDK: only the app-store panel is hidden, and the social buttons
                // keep their previous visibility.
                appStoreGo.SetActive(false);
            }
            
        }
        else
        {
            devGo.SetActive(false);
            prodGo.SetActive(true);
            appStoreGo.SetActive(false);
            tmgpGo.SetActive(false);
        }

        // The base render runs after all visibility changes.
        base.ImplentOnRender();
    }

    void OnBtnLoginClick()
    {
        // Only this button sends the typed id. The UUID, WeChat, QQ and Sinaweibo buttons send an
        // empty id with codes 1 to 4, and the screen button sends an empty id with code 0.
        LoginScene.getInstance().Login(inputFieldLoginId.text, 0);
    }

    void OnBtnWechatClick()
    {
        LoginScene.getInstance().Login(string.Empty, 2);
    }

    void OnBtnQQClick()
    {
        LoginScene.getInstance().Login(string.Empty, 3);
    }

    void OnBtnSinaweiboClick()
    {
        LoginScene.getInstance().Login(string.Empty, 4);
    }

    void OnBtnUUIDClick()
    {
        LoginScene.getInstance().Login(string.Empty, 1);
    }

    void OnBtnScreenClick()
    {
        LoginScene.getInstance().Login(string.Empty, 0);
    }
}
