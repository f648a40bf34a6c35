/*
 * Shows the player's nitro cores as a scrolling list of UI items, each paired with a 3D model
 * drawn by a separate UI camera so that the model sits over its list entry. ImplentOnRender opens
 * that camera and loads the race avatar. It then builds the items and models through
 * ShowNitroCoreList and re-aligns them several times through the sortNitro coroutine.
 * OnScrollValueChanged projects each item's "point" child from the 2D camera into 3D space and
 * moves the model at the same index there, so mList, coreList and nitroCoreInfoList must stay
 * index-aligned. modelRotation gates both this alignment and the spin in FixedUpdate, and it is
 * cleared when the view closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class NitroView : UIScriptBase
{
    public GameObject template;
    public RectTransform gridTrans;
	public ScrollRect scroll;

    List<NitroCoreInfo> nitroCoreInfoList;

    /// <summary>
    /// Item components kept parallel to mList, one per pooled list entry; SyncComponentList fills
    /// it.
    /// </summary>
    List<UINitroShowItem> mCompentList = new List<UINitroShowItem>();
    List<GameObject> mList = new List<GameObject>();
    /// <summary>
    /// 3D objects shown for each core, in list order: the avatar for the worn core, otherwise the
    /// core model; rebuilt on every ShowNitroCoreList call.
    /// </summary>
    List<GameObject> coreList = new List<GameObject>();
    
    private bool modelRotation;

    /// <summary>
    /// Index of the worn core in the list, or -1 after the view closes.
    /// </summary>
    private int selectIndex;

	private Camera camera3d;

    private bool isModelShow;

    [SerializeField]
    private float medelScale = 1f;

	private void Start()
	{


	}

    void Update()
    {
	    
    }

    void FixedUpdate()
    {
        // Spins every shown model about its y axis at 10 degrees per second; with a 0.02 s fixed
        // step that is 0.2 degrees per step.
        if (modelRotation && coreList != null)
        {
            foreach (GameObject ga in coreList)
            {
                var tran = ga.transform;
                Vector3 vv = tran.transform.eulerAngles;
                tran.transform.eulerAngles = new Vector3(vv.x, vv.y - 10 * Time.fixedDeltaTime, vv.z);
            }
        }
    }

	protected override void Awake ()
	{
		if(scroll != null) 
		{
			// Every scroll move re-aligns the models with their list entries.
			scroll.onValueChanged.AddListener(OnScrollValueChanged);
		}

		base.Awake ();
	}

    protected override void CloseOnRender()
    {

        camera3d.Visible(false);

        if (coreList != null)
        {
            foreach (GameObject ga in coreList)
            {
                ga.Visible(false);
            }
        }

        modelRotation = false;
        selectIndex = -1;

        base.CloseOnRender();
    }

    protected override void ImplentOnRender()
    {
        // The 3D camera is opened first because OnScrollValueChanged projects into it.
        camera3d = GameManager.HomelandWin.OpenUI3DCamera(UICamera3DType.HomeUI);
        camera3d.Visible(true);

        MainScene.getInstance().ChangeToUp();
        UI3dModelManager.GetInstance().InactiveAllGlobalModel();

        if (coreList != null)
        {
            foreach (GameObject ga in coreList)
            {
                ga.Visible(true);
            }
        }

        modelRotation = true;

        base.ImplentOnRender();
        int id = GameManager._Player.GetOnRaceAv();
        PlayerControllerSimple playController = ModelObjectController.Instance.LoadRabbitAvModel (id, false, false);

		// The avatar's coroutines are stopped and its animation paused so it stays still beside
		// the list.
		playController.StopAllCoroutines ();
        playController.ani.DOPause();

        nitroCoreInfoList = NitroCoreInfoController.Instance.GetCoreList();
        ShowNitroCoreList(nitroCoreInfoList);
		// Resets the scroll to its start before the alignment passes run.
		scroll.normalizedPosition = Vector2.zero;
		// sortNitro(5) re-aligns six times in all (times 5 down to 0), each pass after a 0.1 s
		// wait and the end of a frame, so the models follow the layout once it settles.
		StartCoroutine (sortNitro (5));

	}

    protected override void OnUpdata(int param)
    {
        // Refreshes only while the nitro page is the current root; otherwise the update is
        // ignored.
        if (LuaCavManager.CurrType != UIRootType.NitroNew)
            return;
        ShowNitroCoreList(nitroCoreInfoList);
        // Aligns at once instead of waiting for the coroutine pass that ShowNitroCoreList starts.
        OnScrollValueChanged(Vector2.one);


        base.OnUpdata(0);
    }

    private PlayerControllerSimple SetAv(int coreId)
    {
		MainScene.getInstance().ChangeRabbit4Up(GameManager._Player.GetOnRaceAv());
		ModelObjectController.Instance.StartCurNitro (true);
        PlayerControllerSimple play = ModelObjectController.Instance.GetCurrent();
		play.DOPause();

        play.transform.eulerAngles = new Vector3(350, 132, 0);

        return play;
    }

    private void ShowNitroCoreList(List<NitroCoreInfo> nitroCoreInfoList)
    {
        int count=nitroCoreInfoList.Count;

        // Grows or shrinks the pooled list items to count entries, then pairs each item with its
        // component.
        uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, count);
        uGUIPlayTool.SyncComponentList(mList, mCompentList);

        Quaternion qua = Quaternion.identity;

        coreList.Clear();

        // The worn core is shown as the avatar from SetAv, and its index goes to selectIndex; any
        // other core gets its own model under the 3D model manager. The starting x is 1.8 - i *
        // 1.4, so entry 0 sits at 1.8 and entry 2 at -1.0 until the scroll pass moves them.
        for (int i = 0; i < count; i++)
        {
            mCompentList[i].SetContent(nitroCoreInfoList[i]);

            NitroCoreInfo info = nitroCoreInfoList[i];
            NitroEquipmentController mdl=UI3dModelManager.GetInstance().LoadCoreModel(info.BaseInfo);

            PlayerControllerSimple play = null;
            if (info.IsWearedCore)
            {
                mdl.transform.localScale = Vector3.one;
                play = SetAv(info.Id);
            }
            mdl.Visible(true);
            // Unity's bool conversion of play is false when play is null, which is the case for
            // any core that is not worn.
            if (play)
            {
                play.transform.localScale = new Vector3(medelScale, medelScale, medelScale);
                play.transform.localPosition = new Vector3(1.8f - i * 1.4f, 5f, 0);
                qua.eulerAngles = new Vector3(0, 180, 0);
                play.transform.localRotation = qua;
                coreList.Add(play.gameObject);
                selectIndex = i;
            }
            else
            {
                mdl.transform.parent = UI3dModelManager.GetInstance().gameObject.transform;

                if(info.Id==110)
                {
                    mdl.transform.localScale = new Vector3(2f, 2f, 2f);
                }
                else if(info.Id==109 || info.Id==111)
                {
                    mdl.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
                }
                else
                {
                    mdl.transform.localScale = new Vector3(medelScale, medelScale, medelScale);
                }

                mdl.transform.localPosition = new Vector3(1.8f - i * 1.4f, 5f, 0);

                qua.eulerAngles = new Vector3(-30, 180, 0);
                mdl.transform.localRotation = qua;
                coreList.Add(mdl.gameObject);

                mdl.HideTail(); //喷射器屏蔽尾巴

                // The model for id 109 must hold LT_nitro_boxing/T1; otherwise FindChild returns
                // null and the next line throws.
                if (info.Id == 109)
                {
                    var tt = mdl.transform.FindChild("LT_nitro_boxing");
                    var t1 = tt.FindChild("T1");
					t1.localPosition = new Vector3(0f,-0.085f,0.09f);
                    t1.localScale = Vector3.one;
                }
        	}

        }
        StartCoroutine (sortNitro());
    }

	/// <summary>
	/// Recurses by starting a new coroutine with times - 1, so a call with n runs n + 1 alignment
	/// passes.
	/// </summary>
	IEnumerator sortNitro(int times = 0)
	{
		yield return new WaitForSeconds (0.1f);
		yield return new WaitForEndOfFrame ();
		OnScrollValueChanged (Vector2.one);
		if(times > 0)
		{
			StartCoroutine (sortNitro (times - 1));
		}
	}

    private void OnScrollValueChanged(Vector2 pos)
    {
        // Alignment runs only between ImplentOnRender and CloseOnRender.
        if (!modelRotation)
			return;


        for (int i = 0, end = mList.Count; i < end; ++i)
        {
            GameObject ball = mList[i];
            // Entries beyond the models built are skipped, so a list longer than coreList does not
            // index out of range here.
            if (coreList.Count <= i)
                continue;
            //核心model
            GameObject modle = coreList[i];
            modle.Visible(true);

            Vector3 vv = modle.transform.localPosition;
            {
                NitroCoreInfo info = nitroCoreInfoList[i];

                float yy = 0;
                // The worn core's avatar is placed 0.3 units below the projected point.
                if(info.IsWearedCore)
                {
                    yy = 0.3f;

                }

                Vector3 pos3D = BpUtil.Point2dTo3d(ball.transform.FindChild("point"), GameManager.HomelandWin.cmr2D, this.camera3d);
                modle.transform.localPosition = new Vector3(pos3D.x, pos3D.y - yy, pos3D.z);

                // Scale is set again here on every pass, so these values, not the ones from
                // ShowNitroCoreList, are what stay on screen.
                if(info.IsWearedCore)
                {
                    modle.transform.localScale = new Vector3(medelScale, medelScale, medelScale);
                }
                else if(info.Id==110)
                {
                      modle.transform.localScale = new Vector3(2f, 2f, 2f);
                }
                else if(info.Id==109 || info.Id==108)
                {
                      modle.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                }
                else if(info.Id==111)
                {
                      modle.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                }
                else
                {
                      modle.transform.localScale = new Vector3(medelScale, medelScale, medelScale);
                }

            }
        }
    }
}
