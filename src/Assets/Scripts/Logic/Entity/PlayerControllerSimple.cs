/*
 * Drives one avatar character's animation and effects. Init reads its avatar and base config,
 * swaps avatar-specific clips into an AnimatorOverrideController and, for rabbit id 15 (the id
 * IsBoss tests), spawns two child effects. Callers then steer the character by setting the
 * animator's player-state integer or triggers for nitro cores, landing drops, random and upgrade
 * actions, and the boss run/nitro/show sequence, often mirroring the state to PlayerSubController.
 * Emotions go through PlayerEmotion and talk bubbles through UIBubbleFollow, with coroutines
 * timing emotion reverts and bubble sequences. Models, bubbles and effects are created on first
 * use, cached in fields and reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class PlayerControllerSimple : MonoBehaviour
{
    public int avId;
    public GameObject go;
    public Animator ani;
    /// <summary>
    /// Start sets the outline and anisotropy on every material of these models, and BossShow hides
    /// all of them.
    /// </summary>
    public GameObject[] modelGoArr;
    public PlayerSubController playerSubController;
    /// <summary>
    /// Effect slots are indexed directly by avatar type in PlayRandomAction and PlayAvUpdateAction,
    /// so the array must hold every index the matching branch uses (up to index 4 for type 1307).
    /// </summary>
    public Transform[] rmbEffectTrans;

    // 外部引用组件
    private PlayerEmotion emotionImp;
    [HideInInspector]
    public float selfScale;
    private DataRabbitBase _rabbitBase;
    private DataRabbitAvatar _avatarDate;
    /// <summary>
    /// The Bip001 bone found in Awake, passed to the nitro equipment controller as its attach
    /// point.
    /// </summary>
    private Transform _neParent;
    private AnimatorOverrideController _overrideController;
    private NitroEquipmentController _neController;
    private GameObject _effectNitroTail;
    private GameObject _effectBossDisappear;
    private BoxCollider _hitCollider;

    /// <summary>
    /// Holds the pending two-second revert so that a newer emotion can cancel it instead of having
    /// it fire in the middle of the new display.
    /// </summary>
    private Coroutine emotionCor;
    private int lastEmotionType;
    /// <summary>
    /// Gates the idle-trigger countdown in Update. BossNitro clears it and BossIdle sets it again.
    /// </summary>
    private bool _isIdle = true;
    private float _idleTime;

    /// <summary>
    /// One cached bubble per bubble type (1 to 3), created on first use by GenUIBubble or
    /// ShowBubbleTalk4Player.
    /// </summary>
    private UIBubbleFollow _talkBubble1;
    private UIBubbleFollow _talkBubble2;
    private UIBubbleFollow _talkBubble3;

    /// <summary>
    /// Created on first Show call and only hidden afterwards, except packageRebornEfx, which is
    /// replaced on each call.
    /// </summary>
    private GameObject vipCardModel;
    private GameObject giftBoxModel;
    private GameObject packageRebornEfx;

    void Awake()
    {
        emotionImp = gameObject.GetComponent<PlayerEmotion>();
        // Runs before Init, so ani must already be assigned in the inspector.
        _neParent = ani.transform.FindChild("Bip001");
        // The integer overload of Random.Range excludes the maximum, so the first idle trigger
        // comes after 7 to 14 seconds.
        _idleTime = UnityEngine.Random.Range(7, 15);
        _hitCollider = GetComponent<BoxCollider>();
    }

    void Start()
    {
        for (int i = 0; i < modelGoArr.Length; i++)
        {
            GameObject modelGo = modelGoArr[i];
            // Renderer.materials returns this renderer's own material instances, so the outline
            // change does not alter the shared material assets.
            for (int j = 0; j < modelGo.renderer.materials.Length; j++)
            {
                Material mat = modelGo.renderer.materials[j];
                mat.SetFloat("_Outline", 0.4f);
                mat.mainTexture.anisoLevel = 3;
            }
        }
    }

    void Update()
    {
        // The countdown runs only while a sub controller exists and the character is not in boss
        // nitro.
        if (playerSubController != null && _isIdle)
        {
            _idleTime -= Time.deltaTime;

            if (_idleTime <= 0f)
            {
                // Both animators get the trigger together so the main model and the sub character
                // play their idle variants in step.
                ani.SetTrigger("idleTrigger");
                playerSubController.SetIdleTrigger();

                _idleTime = UnityEngine.Random.Range(7, 15);
            }
        }
    }

    public void Init(int avatarId)
    {
        avId = avatarId;

        // The avatar record supplies rabbitId, which selects the base record. Most later methods
        // read these two fields, so Init must run before them.
        _avatarDate = SingletonBase<ConfigDataModel>.getInstance().GetRabbitAv(avatarId);
        _rabbitBase = SingletonBase<ConfigDataModel>.getInstance().GetRabbitBase(_avatarDate.rabbitId);

        selfScale = _rabbitBase.scaleFactor;

        // The override wraps the animator's current controller, and each clip is replaced by state
        // name using the avatar's avatType.
        _overrideController = new AnimatorOverrideController();
        _overrideController.runtimeAnimatorController = this.ani.runtimeAnimatorController;

        BpUtil.ChangeAnimationClip(_overrideController, "ReadyShow", _avatarDate.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "RaceWin", _avatarDate.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "RaceWin_loop", _avatarDate.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "RaceLose", _avatarDate.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "RaceLose_loop", _avatarDate.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "Idle1", _avatarDate.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "Landing1_1", _avatarDate.avatType);

        // This load comes after the BpUtil swaps, so a clip found at this path wins for Idle1. If
        // none is found, the earlier swap stays.
        AnimationClip idleAnimClip = SingletonBase<GameAssetManager>.getInstance()
            .LoadPrefab("iArts/dalsarex_anim/Idle1_" + _avatarDate.avatType, true) as AnimationClip;
        if (idleAnimClip != null)
        {
            _overrideController["Idle1"] = idleAnimClip;
        }

        // Assigned only after all swaps so the animator starts using the finished override.
        ani.runtimeAnimatorController = _overrideController;

        // 小怪兽Boss特效
        if (_avatarDate.rabbitId == 15)
        {
            // Both effects sit on this transform with an identity local transform and are
            // prewarmed. DontRequireReceiver avoids an error if no component handles the message.
            UnityEngine.Object obj = SingletonBase<GameAssetManager>.getInstance().
                LoadPrefab("iArts/Effect", "effect_nitro_1500_2");
            _effectNitroTail = GameObject.Instantiate(obj) as GameObject;
            _effectNitroTail.transform.parent = this.transform;
            _effectNitroTail.transform.localPosition = Vector3.zero;
            _effectNitroTail.transform.localRotation = Quaternion.identity;
            _effectNitroTail.transform.localScale = Vector3.one;
            _effectNitroTail.SendMessage("PrewarmEffect", SendMessageOptions.DontRequireReceiver);

            obj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect", "Effect_mowangxiaoshi");
            _effectBossDisappear = GameObject.Instantiate(obj) as GameObject;
            _effectBossDisappear.transform.parent = this.transform;
            _effectBossDisappear.transform.localPosition = Vector3.zero;
            _effectBossDisappear.transform.localRotation = Quaternion.identity;
            _effectBossDisappear.transform.localScale = Vector3.one;
            _effectBossDisappear.SendMessage("PrewarmEffect", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void ShowWinAction()
    {
        // Unity object truthiness, which is false when ani is unassigned or destroyed.
        if (ani)
        {
            ani.Play("WinAction");
            // Rabbit id 15 shows no emotion, rabbit 12 shows guide emotion 0, and every other
            // rabbit shows 1.
            if (_rabbitBase != null && _rabbitBase.rabbitId != 15)
            {
                if (_rabbitBase.rabbitId == 12)
                {
                    ShowGuideEmotion(0);
                }
                else
                {
                    ShowGuideEmotion(1);
                }
            }
        }
    }

    public void ShowLoseAction()
    {
        if (ani)
        {
            ani.Play("LoseAction");
            if (_rabbitBase != null)
            {
                if (_rabbitBase != null)
                {
                    // Rabbit id 15 shows no lose emotion.
                    if (_rabbitBase.rabbitId != 15)
                    {
                        ShowGuideEmotion(7);
                    }
                }
            }
        }
    }

    public void ShowVipCard(string efxPath, string parentPath)
    {
        // Only the first call loads the card, so later efxPath and parentPath arguments are
        // ignored and the cached card is just shown again.
        if (vipCardModel)
        {
            ExtensionFunction.Visible(vipCardModel, true);
        }
        else
        {
            Transform parent = ani.transform.Find(parentPath);
            vipCardModel = uGUIPlayTool.LoadPrefab("iArts/Effect", efxPath, parent);
        }
    }

    public GameObject ShowGiftBox(string efxPath, string parentPath)
    {
        // As with the VIP card, the first call fixes which prefab and parent are used, and later
        // calls return the same instance.
        if (giftBoxModel)
        {
            ExtensionFunction.Visible(giftBoxModel, true);
            return giftBoxModel;
        }
        else
        {
            Transform parent = ani.transform.Find(parentPath);
            return giftBoxModel = uGUIPlayTool.LoadPrefab("Obstacle", efxPath, parent);
        }
    }

    public void ShowGiftRebronEfx(string rebornEfxName)
    {
        // The previous instance is destroyed first so at most one reborn effect exists, and each
        // call loads a fresh one.
        if (packageRebornEfx)
        {
            GameObject.Destroy(packageRebornEfx);
        }
        packageRebornEfx = uGUIPlayTool.LoadPrefab("iArts/Effect", rebornEfxName, this.transform);
    }

    public void InactiveVipCard()
    {
        ExtensionFunction.Visible(vipCardModel, false);
    }

    void OnDisable()
    {
        InactiveVipCard();
        ExtensionFunction.Visible(giftBoxModel, false);
        ExtensionFunction.Visible(packageRebornEfx, false);
    }

    public void ShowGuideEmotion(int emotionId)
    {
        // Needs Init to have set _rabbitBase.
        emotionImp.ShowGuideEmotion(_rabbitBase.rabbitId, emotionId);
    }

    public void ShowRandomEmotion()
    {
        // StartCoroutine cannot start on an inactive GameObject, so the method returns before
        // showing anything.
        if (this.gameObject.activeSelf == false)
            return;

        emotionImp.ShowRandomEmotion(_rabbitBase.rabbitId);

        // 启动一个协程，2秒后重新显示其他表情
        if (emotionCor != null)
            StopCoroutine(emotionCor);

        emotionCor = StartCoroutine(EmotionDelayBack());
    }

    IEnumerator EmotionDelayBack ()
    {
        yield return new WaitForSeconds(2f);

        // After two seconds the display falls back to emotion type 0.
        emotionImp.ShowEmotion(0, _rabbitBase.rabbitId);
    }

    public void ShowTargetEmotion(int type)
    {
        if (this.gameObject.activeSelf == false)
            return;

        emotionImp.ShowEmotion(type, _rabbitBase.rabbitId);

        // 启动一个协程，2秒后重新显示其他表情
        if (emotionCor != null)
            StopCoroutine(emotionCor);

        emotionCor = StartCoroutine(EmotionDelayBack());
    }

    public void Fall2TargetPos(Vector3 targetPos, float delay = 0, UnityEngine.Events.UnityAction doneAct = null)
    {
        // An exact zero (the default) runs immediately. Any other delay waits in a coroutine
        // first.
        if (delay == 0)
        {
            DoFall2TargetPos(targetPos, doneAct);
        }
        else
        {
            StartCoroutine(Fall2TargetPosCoroutine(targetPos, delay, doneAct));
        }
    }

    IEnumerator Fall2TargetPosCoroutine(Vector3 targetPos, float delay, UnityEngine.Events.UnityAction doneAct)
    {
        yield return new WaitForSeconds(delay);

        DoFall2TargetPos(targetPos, doneAct);
    }

    void DoFall2TargetPos(Vector3 targetPos, UnityEngine.Events.UnityAction doneAct)
    {
        // DOKill(false) stops running tweens without jumping them to their end. StopAllCoroutines
        // also cancels any pending emotion revert, bubble sequence or boss hide on this component.
        this.transform.DOKill(false);
        StopAllCoroutines();

        // With target (0,0,0) the character starts at (0,10,0) and accelerates down over 1 second
        // with InQuad.
        this.transform.position = targetPos + Vector3.up * 10f;
        this.transform.DOMove(targetPos, 1f).SetEase(Ease.InQuad); // 1s
        ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.LandingFall);

        // Started after StopAllCoroutines so this coroutine survives it.
        StartCoroutine(LandingCoroutine(doneAct));
    }

    IEnumerator LandingCoroutine (UnityEngine.Events.UnityAction doneAct)
    {
        // At 0.7 seconds the state switches to Landing and doneAct runs, 0.3 seconds before the
        // fall tween ends.
        yield return new WaitForSeconds(0.7f);

        ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.Landing);

        BpUtil.DoAction(doneAct);
    }

    public void Teleport(bool isSmall, float delay = 0f)
    {
        if (isSmall)
        {
            // Scales uniformly to 0 or back to 1 over 0.3 seconds. The Back ease with overshoot 3
            // dips or overshoots past the target before settling.
            this.transform.DOScale(0, 0.3f).SetEase(Ease.InBack, 3).SetDelay(delay);
        }
        else
        {
            this.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack, 3).SetDelay(delay);
        }
    }

    public void StartNitroAct(int coreId = 0)
    {
        NitroCoreInfo coreInfo;
        // coreId 0 means the currently worn core.
        if (coreId == 0)
        {
            coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(NitroCoreInfoController.Instance.OnWearedCore);
        }
        else
        {
            coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
        }
        bool is15 = false;
        // is15 is true only for animationType 1 on rabbit 11 or 14. It picks the tail effect name
        // variant and is passed on to the equipment controller.
        if (coreInfo.BaseInfo.animationType == 1)
        {
            if (_rabbitBase.rabbitId == 11 || _rabbitBase.rabbitId == 14)
            {
                is15 = true;
            }
        }
        string effectName = coreInfo.GetNitroTailEffectName(is15);

        // The previous core's controller is deactivated before a new one is loaded.
        if (_neController != null)
        {
            _neController.gameObject.SetActive(false);
        }

        _neController = UI3dModelManager.GetInstance().LoadCoreModel(coreInfo.BaseInfo);
        _neController.InitWithBase(coreInfo.BaseInfo, _rabbitBase, effectName, transform, _neParent, false, is15);

        // rabbitActType 1 maps to NitroCore01, 2 maps to NitroCore01_2, and any other value maps
        // to NitroCore01_3.
        if (coreInfo.BaseInfo.rabbitActType == 1)
        {
            ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.NitroCore01);
        }
        else if (coreInfo.BaseInfo.rabbitActType == 2)
        {
            ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.NitroCore01_2);
        }
        else
        {
            ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.NitroCore01_3);
        }

        _neController.Show();
    }

    public void StopNitroAct()
    {
        ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.Idle);
        if (_neController)
        {
            _neController.Hide();
        }
    }

    public void HideRmbEffects()
    {
        for (int i = 0; i < rmbEffectTrans.Length; i++)
        {
            rmbEffectTrans[i].gameObject.SetActive(false);
        }
    }

    #region randomAction
    public void PlayRandomAction(int actId)
    {
        // The integer is set before the trigger so the transition fired by the trigger reads the
        // new value.
        ani.SetInteger("randomRst", actId);
        ani.SetTrigger("randomState");

        // Only actId 3 plays extra effects, and only for avatar types 1009, 1207 and 1307. Other
        // types just animate.
        if (actId == 3)
        {
            if (_avatarDate.avatType == 1009)
            {
                // 漫漫贝壳
                rmbEffectTrans[0].gameObject.SetActive(true);
                rmbEffectTrans[0].SendMessage("ShowEffectPartDelay", 1f);
                // Playback starts 0.16 seconds after the part is shown at 1 second.
                rmbEffectTrans[0].SendMessage("PlayEffectDelay", 1f + 0.16f);
            }
            else if (_avatarDate.avatType == 1207)
            {
                // 长胡子
                rmbEffectTrans[0].gameObject.SetActive(true);
                rmbEffectTrans[0].SendMessage("PlayEffect");

                rmbEffectTrans[1].gameObject.SetActive(true);
                rmbEffectTrans[1].SendMessage("PlayEffect");
            }
            else if (_avatarDate.avatType == 1307)
            {
                // 滑板特效
                rmbEffectTrans[0].gameObject.SetActive(true);
                rmbEffectTrans[0].SendMessage("ShowEffectPart");
                rmbEffectTrans[0].SendMessage("PlayEffect");

                rmbEffectTrans[1].gameObject.SetActive(true);
                rmbEffectTrans[1].SendMessage("PlayEffectDelay", 0.8f);
            }
        }
    }

    public void PlayUpgrageAction()
    {
        ani.SetTrigger("upgradeUpdate");
    }

    public void PlayAvUpdateAction()
    {
        ani.SetTrigger("avUpdate");

        // Each avatar type uses its own slots in rmbEffectTrans: type 1009 uses slot 1, and type
        // 1307 uses slots 2 to 4.
        if (_avatarDate.avatType == 1009)
        {
            //漫漫贝壳
            rmbEffectTrans[1].gameObject.SetActive(true);
            rmbEffectTrans[1].SendMessage("ShowEffectPartDelay", 0.8f);
            rmbEffectTrans[1].SendMessage("PlayEffect");
        }
        else if (_avatarDate.avatType == 1207)
        {
            //长胡子
        }
        else if (_avatarDate.avatType == 1307)
        {
            //滑板
            rmbEffectTrans[2].gameObject.SetActive(true);
            rmbEffectTrans[2].SendMessage("PlayEffect");

            rmbEffectTrans[3].gameObject.SetActive(true);
            rmbEffectTrans[3].SendMessage("ShowEffectPart");
            rmbEffectTrans[3].SendMessage("PlayEffect");

            rmbEffectTrans[4].gameObject.SetActive(true);
            rmbEffectTrans[4].SendMessage("ShowEffectPart");
            rmbEffectTrans[4].SendMessage("PlayEffect");
        }
    }
    #endregion

    public void EnableHit()
    {
        // The lookup is retried if Awake found no BoxCollider. If there is still none, nothing
        // happens.
        if (_hitCollider == null)
        {
            _hitCollider = GetComponent<BoxCollider>();
        }
        if (_hitCollider != null)
        {
            _hitCollider.enabled = true;
        }
    }

    public void DisableHit()
    {
        if (_hitCollider == null)
        {
            _hitCollider = GetComponent<BoxCollider>();
        }
        if (_hitCollider != null)
        {
            _hitCollider.enabled = false;
        }
    }

    #region Boss Rabbit
    public bool IsBoss()
    {
        // Needs Init to have set _rabbitBase.
        return _rabbitBase.rabbitId == 15;
    }

    public void BossRun()
    {
        ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.Running);
        if (playerSubController != null)
        {
            playerSubController.SetPlayerState(PlayerState.Running);
        }
    }

    public void BossNitro()
    {
        ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.NitroCore01);
        if (playerSubController != null)
        {
            playerSubController.SetPlayerState(PlayerState.NitroCore01);
        }
        if (_effectNitroTail != null)
        {
            _effectNitroTail.SetActive(true);
            _effectNitroTail.SendMessage("PlayEffect");
        }
        // Stops the idle countdown so no idle trigger interrupts the nitro pose.
        _isIdle = false;
    }

    public void BossIdle()
    {
        ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.Idle);
        if (playerSubController != null)
        {
            playerSubController.SetPlayerState(PlayerState.Idle);
        }
        if (_effectNitroTail != null)
        {
            _effectNitroTail.SetActive(false);
        }
        _isIdle = true;
    }

    public void ShowBubbleTalk4Player(LevelInfo levelInfo)
    {
        // An empty talk list shows nothing. With 3 entries, Random.Range(0, 3) picks index 0, 1 or
        // 2.
        if (levelInfo.levelBase.talkList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, levelInfo.levelBase.talkList.Count);
            string content = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(levelInfo.levelBase.talkList[index]);
            if (_talkBubble1 == null)
            {
                _talkBubble1 = UILevelMapExcute.getInstance().ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_1);
            }
            _talkBubble1.SetTalk(content);
            _talkBubble1.StartFollow(transform, new Vector3(0, 0.8f, 0), new Vector2(-80, 0), 5, false, 3, 2);
        }
    }

    public void ShowBubbleTalk4Devil(DataDevilTalk devilTalk, bool isDelay)
    {
        StartCoroutine(ShowBubbleCoroutine(devilTalk, isDelay));
    }

    IEnumerator ShowBubbleCoroutine(DataDevilTalk devilTalk, bool isDelay)
    {
        // Each entry has the form talker^bubbleType^langId, and int.Parse throws on a malformed
        // number. For example, "1^2^x" uses talker 1 (this character), bubble type 2 and word id
        // "x".
        for (int i = 0; i < devilTalk.talkList.Count; i++)
        {
            string temp = devilTalk.talkList[i];
            string[] temps = temp.Split('^');
            int talker = int.Parse(temps[0]);
            int bubbleType = int.Parse(temps[1]);
            string langId = temps[2];

            UIBubbleFollow bubbleFollow = GenUIBubble(bubbleType);
            if (bubbleFollow == null)
                continue;

            string content = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(langId);
            bubbleFollow.SetTalk(content);

            float delayTime = 0;
            // Only the first line is delayed, by 2 seconds when isDelay is set and 1 second
            // otherwise.
            if (i == 0)
            {
                if (isDelay)
                {
                    delayTime = 2; // show player bubble first
                }
                else
                {
                    delayTime = 1; // show player bubble first
                }
            }

            float duration = 2;
            // Talker 1 follows this character on the left. Any other talker follows
            // playerSubController on the right, so that controller must be set.
            if (talker == 1)
            {
                bubbleFollow.StartFollow(transform, new Vector3(0, 0.8f, 0), new Vector2(-80, 0), 5, false,
                    duration, delayTime);
            }
            else
            {
                bubbleFollow.StartFollow(playerSubController.transform, new Vector3(0, 0.8f, 0), new Vector2(80, 0),
                    5, true, duration, delayTime);
            }

            // Waiting for duration plus delay keeps lines from overlapping. With isDelay, the
            // first line takes 4 seconds and each later line takes 2.
            yield return new WaitForSeconds(duration + delayTime);
        }
    }

    private UIBubbleFollow GenUIBubble(int bubbleType)
    {
        UIBubbleFollow bubbleFollow = null;
        if (bubbleType == 1)
        {
            if (_talkBubble1 == null)
            {
                _talkBubble1 = UILevelMapExcute.getInstance().ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_1);
            }
            bubbleFollow = _talkBubble1;
        }
        else if (bubbleType == 2)
        {
            if (_talkBubble2 == null)
            {
                _talkBubble2 = UILevelMapExcute.getInstance().ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_2);
            }
            bubbleFollow = _talkBubble2;
        }
        else if (bubbleType == 3)
        {
            if (_talkBubble3 == null)
            {
                _talkBubble3 = UILevelMapExcute.getInstance().ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_3);
            }
            bubbleFollow = _talkBubble3;
        }
        return bubbleFollow;
    }

    /// <summary>
    /// Needs Init with rabbit id 15, since only then do the tail and disappear effects exist. The
    /// character turns toward a point 1.5 units above the target and flies there over 2 seconds,
    /// and when it arrives its models, the sub character and the tail are hidden.
    /// </summary>
    public void BossShow(Transform targetTrans)
    {
        BossNitro();

        Vector3 endPos = targetTrans.position + Vector3.up * 1.5f;
        transform.DOLookAt(endPos, 0.5f);
        transform.DOMove(endPos, 2).OnComplete(() =>
        {
            for (int i = 0; i < modelGoArr.Length; i++)
            {
                modelGoArr[i].SetActive(false);
            }
            playerSubController.gameObject.SetActive(false);
            _effectNitroTail.SetActive(false);
        });
        _effectBossDisappear.SetActive(true);
        // The disappear effect plays at 1.8 seconds, just before the 2-second move completes.
        _effectBossDisappear.SendMessage("PlayEffectDelay", 1.8f);
        StartCoroutine(HideBossCoroutine());
    }

    IEnumerator HideBossCoroutine()
    {
        // 2.8 seconds leaves the disappear effect 1 second to play before the whole object is
        // deactivated.
        yield return new WaitForSeconds(2.8f);

        this.gameObject.SetActive(false);
    }
    #endregion
}
