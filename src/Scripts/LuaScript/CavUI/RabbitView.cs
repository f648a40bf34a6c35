/*
 * A rabbit list screen with a 3D model of each rabbit aligned to its list row. On render it opens
 * the home 3D camera, loads the player's store list, builds one row and one avatar model per
 * rabbit in the same order, and places each model. OnScrollValueChanged moves each model to the 3D
 * position of its row's "point" child, so the models follow the list as it scrolls. Closing hides
 * the camera and parks and hides the models. A refresh rebuilds only while this screen is the
 * current one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RabbitView : UIScriptBase
{
    protected override void Awake()
    {
        if (scroll != null)
        {
            scroll.onValueChanged.AddListener(OnScrollValueChanged);
        }

        // This list is replaced by the store list in ImplentOnRender before anything is shown.
        rabbitInfoList = GameManager._Player.GetAllRabbitInfoList();

        base.Awake();
    }

    protected override void CloseOnRender()
    {
        camera3d.Visible(false);

        if (playerList != null)
        {
            foreach (var item in playerList)
            {
                // Parked models return to y = 500, the same height used when they are first
                // placed.
                item.transform.localPosition = new Vector3(0, 500, 0);
                item.Visible(false);
            }
        }
        playerList.Clear();

        base.CloseOnRender();
    }

    protected override void ImplentOnRender()
    {
        camera3d = GameManager.HomelandWin.OpenUI3DCamera(UICamera3DType.HomeUI);
        camera3d.Visible(true);
        MainScene.getInstance().ChangeToLeft();

        UI3dModelManager.GetInstance().InactiveAllGlobalModel();

        rabbitInfoList = GameManager._Player.GetRabbitSoreinfoList();
        ShowRabbitList(rabbitInfoList);

        // The position argument is ignored, so any value works here; the call lines the models up
        // with the newly built rows.
        OnScrollValueChanged(Vector2.one);

        base.ImplentOnRender();
    }

    protected override void OnUpdata(int param)
    {
        // A refresh is skipped while another screen is current.
        if (LuaCavManager.CurrType != UIRootType.RabbitNew)
        {
            return;
        }

        if (playerList != null)
        {
            foreach (var item in playerList)
            {
                item.Visible(false);
            }
        }

        ShowRabbitList(rabbitInfoList);
        OnScrollValueChanged(Vector2.one);

        base.OnUpdata(0);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    private void ShowRabbitList(List<RabbitInfo> rabbitInfoList)
    {
        var count = rabbitInfoList.Count;

        uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, count);
        // After syncing, row i, component i and rabbitInfoList[i] all refer to the same rabbit.
        uGUIPlayTool.SyncComponentList<UIRabbitShowItem>(mList, mCompentList);

        Quaternion eulerAngle = Quaternion.identity;

        var ids = new List<int>();
        for (int i = 0; i < count; i++)
        {
            mCompentList[i].SetContent(rabbitInfoList[i]);

            var info = rabbitInfoList[i];
            ids.Add(info.NowAvId);
        }

        // The models are requested in the order of the ids, so playerList[i] belongs to row i.
        playerList = UI3dModelManager.GetInstance().GetAvatarList(ids);
        for (int i = 0; i < count; i++)
        {
            PlayerControllerSimple player = playerList[i];
            player.Visible(true);
            player.transform.localScale = new Vector3(modelScale, modelScale, modelScale);

            // The starting x is 1.8 - i * 1.4, for example -1.0 at i = 2. OnScrollValueChanged
            // overwrites this right after the build.
            player.transform.localPosition = new Vector3(1.8f - i * 1.4f, 500, 0);
            eulerAngle.eulerAngles = new Vector3(0, 180, 0);
            player.transform.localRotation = eulerAngle;

            var info = rabbitInfoList[i];
            // Only the racing rabbit, found by reference, plays an action and shows an emotion.
            if (info == GameManager._Player.GetOnRaceRabbit())
            {
                player.PlayRandomAction(2);
                player.ShowTargetEmotion(1);
            }
        }

    }

    public GameObject template;
    public RectTransform gridTrans;
    public ScrollRect scroll;

    List<UIRabbitShowItem> mCompentList = new List<UIRabbitShowItem>();
    List<GameObject> mList = new List<GameObject>();

    private List<RabbitInfo> rabbitInfoList;
    private List<PlayerControllerSimple> playerList;
    private Camera camera3d;

    [SerializeField]
    float modelScale = 1.35f;

    private void OnScrollValueChanged(Vector2 pos)
    {
        for (int i = 0; i < mList.Count; i++)
        {
            GameObject go = mList[i];

            // This guard skips rows that have no model.
            if (playerList.Count > i)
            {
                PlayerControllerSimple player = playerList[i];
                var temp = player.transform.localPosition;
                player.transform.localPosition = BpUtil.Point2dTo3d(go.transform.FindChild("point"), GameManager.HomelandWin.cmr2D, camera3d);
            }
        }
    }
}
