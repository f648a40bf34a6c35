/*
 * Builds a chapter's level map from the scene's level points. Awake walks levelPointArr in order
 * and pairs each Normal point with the chapter's level data by a running index. It also attaches
 * each Bridge point to the entry after it, records the Start point, and remembers the level
 * flagged as just unlocked. It may also spawn a boss model beside the first boss waypoint that
 * qualifies. Callers then drive the unlock reveal, the treasure box poses and the boss sequence:
 * IsNeedBossMove gates BossNextPos, whose tween callback FinishBossMove either idles the boss or,
 * after a fly-off, hands control to the level map UI to unlock the next chapter.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;


public class SceneChapter : MonoBehaviour {

    /// <summary>
    /// Authored order matters: a Bridge entry must sit directly before the Normal point it belongs
    /// to, and level data is matched to Normal points in the order they appear.
    /// </summary>
    public LevelPoint[] levelPointArr;
    public GameObject treasureBoxGo;
    public LevelPoint startLevelPoint;

    /// <summary>
    /// Holds only Normal points, in array order, so a list index equals the chapter's level index
    /// used by every public getter below.
    /// </summary>
    private List<LevelPoint> levelPointList = new List<LevelPoint>();

    //解锁该章新关卡
    private Material _grayMat;
    /// <summary>
    /// Passed together with _grayMat to every LevelPoint init and update; the point itself decides
    /// which one it shows.
    /// </summary>
    private Material _normalMat;

    private Animation _treasureBoxAnimation;

    /// <summary>
    /// Set only for a level whose isJustUnlock is true; if several levels are flagged, Awake keeps
    /// the last one.
    /// </summary>
    private LevelPoint _justUnlockLevelPoint; 
    private LevelInfo _justUnlockLevelInfo;

    //boss
    private bool _isNeedBossMove;
    private PlayerControllerSimple _bossController;
    /// <summary>
    /// -1 means no boss has been placed, and -2 means the boss has flown off, which FinishBossMove
    /// checks. Any other value is the normal-level index the boss stands at.
    /// </summary>
    private int _bossLpIndex = -1;

    /// <summary>
    /// Reads LevelInfoController.Instance.curChapter, so the current chapter must be set before
    /// this object wakes.
    /// </summary>
    void Awake() {
        _grayMat = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("LevelScene/LT_UI_Point_OFF", true) as Material;
        _normalMat = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("LevelScene/LT_UI_Point_ON", true) as Material;

        _isNeedBossMove = false;

        ChapterInfo chapter = LevelInfoController.Instance.curChapter;

        // Counts only Normal points, so Start and Bridge entries do not shift level indices:
        // [Start, Normal, Bridge, Normal] maps to levels 0 and 1.
        int normalLevelIndex = 0;
        for (int index = 0, count = levelPointArr.Length; index < count; index++) {
            LevelPoint lp = levelPointArr[index];
            if (lp.levelPointType == LevelPointType.Normal) {
                levelPointList.Add(lp);
                
                LevelInfo levelInfo = chapter.GetLevelInfoWithIndex(normalLevelIndex);
                lp.InitWithLevelInfo(levelInfo, _grayMat, _normalMat);
                // Remembered so HasJustUnlockLevelPoint and UnlockJustUnlockLevelPoint can play
                // the reveal later.
                if (levelInfo.isJustUnlock) {
                    _justUnlockLevelPoint = lp;
                    _justUnlockLevelInfo = levelInfo;
                }

                #region boss处理
                // A boss waypoint with zero stars gets the boss standing beside it with no
                // movement scheduled; the _bossLpIndex == -1 check means only the first such
                // waypoint is used.
                if (levelInfo.NowStar == 0) {
                    if (chapter.IsBossWp(normalLevelIndex) && _bossLpIndex == -1) {
                        _bossController = ModelObjectController.Instance.LoadRabbitAvModel(chapter.chapterData.bossAvatarId, false, false);
                        _bossLpIndex = normalLevelIndex;
                        Vector3 fixDir = chapter.GetBossFixDirection(normalLevelIndex);
                        int angle = chapter.GetBossRotate(normalLevelIndex);
                        // Offset 0.4 units along the chapter's fix direction so the boss stands
                        // beside the point rather than on it; hits on the boss are disabled.
                        _bossController.transform.position = lp.transform.position + fixDir * 0.4f;
                        _bossController.transform.rotation = Quaternion.Euler(new Vector3(0f, angle, 0f));
                        _bossController.DisableHit();
                    }
                } else {
                    // A boss waypoint that already has stars gets the boss only if that level was
                    // just passed. The boss then starts there and _isNeedBossMove tells the caller
                    // to run BossNextPos.
                    if (chapter.IsBossWp(normalLevelIndex) && _bossLpIndex == -1 && levelInfo.isJustPass) {
                        _bossController = ModelObjectController.Instance.LoadRabbitAvModel(chapter.chapterData.bossAvatarId, false, false);
                        _bossLpIndex = normalLevelIndex;
                        Vector3 fixDir = chapter.GetBossFixDirection(normalLevelIndex);
                        int angle = chapter.GetBossRotate(normalLevelIndex);
                        _bossController.transform.position = lp.transform.position + fixDir * 0.4f;
                        _bossController.transform.rotation = Quaternion.Euler(new Vector3(0f, angle, 0f));
                        _bossController.DisableHit();

                        _isNeedBossMove = true;
                    }
                }
                //在加载场景时会修改isJustPass关卡数据，在这里保存
                levelInfo.isJustPass = false;
                #endregion
                
                normalLevelIndex++;
            } else if (lp.levelPointType == LevelPointType.Start) {
                startLevelPoint = lp;
            } else if (lp.levelPointType == LevelPointType.Bridge) {
                //桥是下一关的桥，绑到下一关里
                LevelPoint nextLp = levelPointArr[index + 1];
                // The bridge becomes part of the next entry's approach path, which
                // GetLevelPointPath walks.
                nextLp.AddBridgePoint(lp);
            }
        }

        // treasureBoxGo must carry an Animation with "idle" and "open" clips, used by the treasure
        // box methods below.
        _treasureBoxAnimation = treasureBoxGo.GetComponent<Animation>();
    }


    // Update is called once per frame
    void Update() {
    
    }

    /// <summary>
    /// Show reveals the boss only while the chapter is unfinished. Hide always hides it and also
    /// resets each level point through ResetEva.
    /// </summary>
    public void Show() {
        ChapterInfo chapter = LevelInfoController.Instance.curChapter;
        if (!chapter.isFinish && _bossController != null) {
            _bossController.gameObject.SetActive(true);
        }
    }

    public void Hide() {
        ResetEva();
        if (_bossController != null) {
            _bossController.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Forward returns the level's bridge points in order, then the level point itself. Reverse
    /// returns the bridge points backward without the level point. With bridges B0 and B1, forward
    /// is [B0, B1, P] and reverse is [B1, B0]. An index past the end yields an empty list.
    /// </summary>
    public List<Vector3> GetLevelPointPath(int index, bool isReverse = false) {
        List<Vector3> posList = new List<Vector3>();
        if (index >= levelPointList.Count) {
            return posList;
        }
        LevelPoint lp = levelPointList[index];
        if (isReverse) {
            for (int i = lp.bridgePointList.Count - 1; i >= 0; i--) {
                posList.Add(lp.bridgePointList[i].transform.position);
            }
        } else {
            for (int i = 0, count = lp.bridgePointList.Count; i < count; i++) {
                posList.Add(lp.bridgePointList[i].transform.position);
            }
            posList.Add(lp.transform.position);
        }
        return posList;
    }

    /// <summary>
    /// Returns null when the index is past the end of the level list.
    /// </summary>
    public Transform GetLevelPointTrans(int index) {
        if (index < levelPointList.Count) {
            return levelPointList[index].transform;
        }
        return null;
    }

    /// <summary>
    /// Checks both bounds and returns null outside them.
    /// </summary>
    public LevelPoint GetLevelPoint(int index) {
        if (0 <= index && index < levelPointList.Count) {
            return levelPointList[index];
        }
        return null;
    }

    /// <summary>
    /// Transform of the last Normal point in array order.
    /// </summary>
    public Transform GetLastLevelPoint() {
        return levelPointList[levelPointList.Count - 1].transform;
    }

    public void PlayTreasureBoxIdle() {
        _treasureBoxAnimation.Play("idle");
    }

    public void PlayTreasureBoxOpen() {
        _treasureBoxAnimation.Play("open");
    }

    /// <summary>
    /// Poses the box without playing it: the first frame of "idle" gives the closed pose, and
    /// sampling "open" at its own length jumps to the fully open pose.
    /// </summary>
    public void CloseTreasureBox() {
        treasureBoxGo.SampleAnimation(_treasureBoxAnimation["idle"].clip, 0);
    }

    public void OpenTreasureBox() {
        treasureBoxGo.SampleAnimation(_treasureBoxAnimation["open"].clip, _treasureBoxAnimation["open"].length);
    }

    #region 解锁关卡演绎相关

    public bool HasJustUnlockLevelPoint() {
        return _justUnlockLevelPoint != null;
    }

    public LevelPoint GetJustUnlockLevelPoint() {
        return _justUnlockLevelPoint;
    }

    /// <summary>
    /// Clears the flag on the level data, refreshes the point's look with both materials, then
    /// forgets the point so HasJustUnlockLevelPoint returns false afterwards.
    /// </summary>
    public void UnlockJustUnlockLevelPoint() {
        if (_justUnlockLevelPoint != null) {
            _justUnlockLevelInfo.isJustUnlock = false;
            _justUnlockLevelPoint.UpdateLevelPoint(_justUnlockLevelInfo, _grayMat, _normalMat);
            _justUnlockLevelPoint = null;
        }
    }

    /// <summary>
    /// Re-reads the level data by index and records it only when it is flagged; otherwise the
    /// previously recorded point is left as it is.
    /// </summary>
    public void SetJustUnlockLevel(int levelIndex) {
        LevelPoint lp = levelPointList[levelIndex];
        LevelInfo levelInfo = LevelInfoController.Instance.curChapter.GetLevelInfoWithIndex(levelIndex);
        if (levelInfo.isJustUnlock) {
            _justUnlockLevelPoint = lp;
            _justUnlockLevelInfo = levelInfo;
        }
    }
    #endregion

    #region boss相关
    /// <summary>
    /// True only when Awake placed the boss at a just-passed level; BossNextPos clears it in both
    /// of its branches.
    /// </summary>
    public bool IsNeedBossMove() {
        return _isNeedBossMove;
    }

    public void ResetEva() {
        for (int i = 0; i < levelPointList.Count; i++) {
            LevelPoint lp = levelPointList[i];
            lp.ResetEvaDown();
        }
    }

    /// <summary>
    /// True when the chapter has no waypoint after the boss's current one, which means BossNextPos
    /// will fly the boss off instead of moving it.
    /// </summary>
    public bool IsBossFly() {
        ChapterInfo chapter = LevelInfoController.Instance.curChapter;
        int nextLpIndex = chapter.GetNextLpIndex(_bossLpIndex);
        if (nextLpIndex == -1) { 
            return true;
        }
        return false;
    }

    public void BossNextPos() {
        ChapterInfo chapter = LevelInfoController.Instance.curChapter;
        int nextLpIndex = chapter.GetNextLpIndex(_bossLpIndex);
        // -2 is set before the tween so FinishBossMove takes the fly-off branch when the 1.5 s
        // move completes.
        if (nextLpIndex == -1) {
            Transform camTrans = MainScene.getInstance().levelSceneCam.transform;
            //boss飞走
            _bossLpIndex = -2;
            Vector3 flyPos;
            // Target is half a unit above and behind the camera, shifted half a unit left when the
            // boss is right of the camera and half a unit right otherwise.
            if (_bossController.transform.position.x > camTrans.position.x) {
                flyPos = camTrans.position + Vector3.up * 0.5f + Vector3.forward * -0.5f + Vector3.right * -0.5f;
            } else {
                flyPos = camTrans.position + Vector3.up * 0.5f + Vector3.forward * -0.5f + Vector3.right * 0.5f;
            }
            _bossController.BossNitro();
            _bossController.transform.DOLookAt(flyPos, 0);
            _bossController.transform.DOMove(flyPos, 1.5f).OnComplete(FinishBossMove);
            //关卡解锁相关隐藏
            UILevelMapExcute.getInstance().HideUnlockAndTreasure();
        } else {
            // Otherwise the boss moves to the next waypoint, using the same 0.4 offset as Awake,
            // over 1 s.
            LevelPoint lp = levelPointList[nextLpIndex];

            Vector3 fixDir = chapter.GetBossFixDirection(nextLpIndex);
            Vector3 bossPos = lp.transform.position + fixDir * 0.4f;

            _bossLpIndex = nextLpIndex;
            _bossController.BossNitro();
            _bossController.transform.DOLookAt(bossPos, 0);
            _bossController.transform.DOMove(bossPos, 1f).OnComplete(FinishBossMove);
        }
        _isNeedBossMove = false;
    }

    /// <summary>
    /// After a fly-off, hides the boss, re-shows the unlock and treasure UI hidden at the start of
    /// the flight, and unlocks justUnlockChapterId. After a normal move, it idles the boss at a
    /// fixed 60 degree yaw rather than the chapter's angle.
    /// </summary>
    void FinishBossMove() {
        if (_bossLpIndex == -2) {
            _bossController.gameObject.SetActive(false);
            //飞出后关卡解锁逻辑
            UILevelMapExcute.getInstance().ShowUnlockAndTreasure();
            UILevelMapExcute.getInstance().UnlockChapter(LevelInfoController.Instance.justUnlockChapterId);
        } else {
            _bossController.BossIdle();
            _bossController.transform.rotation = Quaternion.Euler(new Vector3(0f, 60f, 0f));
        }
    }

    /// <summary>
    /// levelId -1 selects the fly-off talk. A level talk with talkType 1 is swapped for the single
    /// talk when the boss has no playerSubController. Nothing is shown without a boss or a talk.
    /// </summary>
    public void ShowBossBubble(int levelId, bool isDelay = false) {
        if (_bossController != null) {
            DataDevilTalk devilTalk;
            if (levelId == -1) {
                devilTalk = SingletonBase<ConfigDataModel>.getInstance().GetFlyDevilTalk();
            } else {
                devilTalk = SingletonBase<ConfigDataModel>.getInstance().GetLevelDevilTalk(levelId);
                if (devilTalk != null && _bossController.playerSubController == null && devilTalk.talkType == 1) {
                    devilTalk = SingletonBase<ConfigDataModel>.getInstance().GetSingleDevilTalk();
                }
            }
            if (devilTalk != null) {
                _bossController.ShowBubbleTalk4Devil(devilTalk, isDelay);
            }
        }
    }
    #endregion
}
