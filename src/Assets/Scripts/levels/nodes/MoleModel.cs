/*
 * Runs a mole that pops out of the ground when a racer gets close and sinks back after five
 * seconds. Start builds a hidden dirt effect and ground patch and hides the mole. During a race,
 * Update shows the ground a little before the trigger distance, raises the mole with DoMovement
 * and the Show animation, then reverses it with the Hide animation. _showTime links these steps,
 * and a DoMarioHit hit clears it. Show and Hide act on the parent object, and contact uses the
 * shared hit rules, with god state granted on a hit.
 */
using UnityEngine;
using PathologicalGames;

public class MoleModel : ObstacleModelBase
{
    private static Object effectObj = null;

    public Transform moleTrans;
    public Renderer earthRenderer;
    public Renderer[] moleRendererArr;
    public Animator moleAnimator;
    private bool isPlayed = false;
    /// <summary>
    /// Time.time when the mole came up; 0 means it is not shown and can be triggered.
    /// </summary>
    private float _showTime;
    private GameObject _effectGo;

	// Use this for initialization
	void Start () {
        // The ground patch uses the shared scene material and stays hidden until a racer comes
        // near.
        earthRenderer.material = SingletonBase<ObstacleManager>.getInstance().GetObsSceneMat();        
        earthRenderer.enabled = false;

        DataSceneRes dsr = SingletonBase<ConfigDataModel>.getInstance().GetSceneRes(RaceScene.getInstance().sceneResId);
        
        // The dirt effect is chosen by the current scene's suffix and falls back to the _des
        // variant when that prefab does not load.
        Object effectPrefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_YanShu_" + dsr.effectSuffix, true);

        if (effectPrefab == null)
            effectPrefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_YanShu_des", true);

        // Each mole gets one effect instance, attached to the ground patch and kept inactive until
        // needed.
        _effectGo = Instantiate(effectPrefab, transform.position, Quaternion.identity) as GameObject;
        _effectGo.transform.parent = earthRenderer.transform;
        _effectGo.transform.localPosition = Vector3.zero;
        _effectGo.transform.localRotation = Quaternion.identity;
        _effectGo.SetActive(false);

        HideMoleRenderer();
    }
	
	// Update is called once per frame
	void Update () {
        // Nothing moves, shows or is hit-checked outside the Racing state.
        if (SingletonBase<RaceManager>.getInstance().raceInfo.raceState != RaceState.Racing)
        {
            return;
        }

        if (obPrefabData != null && obPrefabData.moveType != 0)
        {
            // Base Update runs only for moles that have a movement type.
            base.Update();
            if (obPrefabData.moveLoop == 0)
            {
                bool outFinish;
                float minDist = RaceScene.getInstance().DistMinToPlayer(transform.position, out outFinish);

                // Ground and dirt appear 3 units before the pop; e.g. with moveTriggerDist 10 they
                // show below 13 units and the mole rises below 10.
                if (minDist < obPrefabData.moveTriggerDist + 3 && _showTime == 0)
                {
                    _effectGo.SetActive(true);
                    earthRenderer.enabled = true;
                }

                if (minDist < obPrefabData.moveTriggerDist && _showTime == 0)
                {
                    // _showTime is set only if DoMovement reports success, so a refused move is
                    // tried again on the next frame.
                    bool doOk = DoMovement();
                    if (doOk)
                    {
                        moleAnimator.Play("Show");
                        ShowMoleRenderer();
                        _showTime = Time.time;
                    }
                }

                // After 5 seconds up, Hide is played and DoMovementReverse runs with 0.3; if the
                // reverse fails, both are tried again on the next frame.
                if (_showTime != 0 && Time.time - _showTime > 5)
                {
                    moleAnimator.Play("Hide");
                    bool doOk = DoMovementReverse(0.3f);
                    if (doOk)
                    {
                        _showTime = 0;

                        _effectGo.SetActive(false);
                        earthRenderer.enabled = false;
                    }
                }
            }
        }

        bool hitResult = DoMarioHit(false);

        if (hitResult)
        {
            // Clearing _showTime stops the 5 second hide timer after a hit.
            _showTime = 0;
        }
    }

    void ShowMoleRenderer()
    {
        for (int i = 0, n = moleRendererArr.Length; i < n; i++)
        {
            moleRendererArr[i].enabled = true;
        }
    }

    void HideMoleRenderer()
    {
        for (int i = 0, n = moleRendererArr.Length; i < n; i++)
        {
            moleRendererArr[i].enabled = false;
        }
    }

    public override void InitObstacle()
    {
        HideObstacle();
    }

    public override void FinishGenObstacle()
    {
        if (obPrefabData != null && obPrefabData.moveLoop == 1)
        {
            DoMovement();
        }
    }

    public override void ShowObstacle()
    {
        // Show and Hide switch the parent object rather than this one.
        transform.parent.gameObject.SetActive(true);
        if (perfectIsOn)
            perfectTrigger.gameObject.SetActive(true);
        if (goodIsOn)
            goodTrigger.gameObject.SetActive(true);
    }

    public override void HideObstacle()
    {
        transform.parent.gameObject.SetActive(false);
        perfectTrigger.gameObject.SetActive(false);
        goodTrigger.gameObject.SetActive(false);
    }

    public override void ActiveObstacle()
    {
        // Resets the dirt effect, ground patch and mole renderers to hidden.
        _effectGo.SetActive(false);
        earthRenderer.enabled = false;
        HideMoleRenderer();
    }

    public override void DisableCollider()
    {
    }

    public override void SetLayer4Guide(int layerId)
    {
    }

    public override void MovementFinish()
    {
        // Once the mole is fully out, the dirt effect turns off while the ground and mole stay
        // visible.
        _effectGo.SetActive(false);
    }

    public override void MovementReverseFinish()
    {
        // After sinking back, every visual is hidden, the same as in ActiveObstacle.
        _effectGo.SetActive(false);
        earthRenderer.enabled = false;
        HideMoleRenderer();
    }

    public override void DoSoul()
    {
    }

    public override void ResetSoul()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (isTriggerred)
            return;

        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            PlayerController pc = other.transform.parent.GetComponent<PlayerController>();
            if (!pc.racePlayerInfo.isStart)
                return;

            //Protect status, do nothing
            if (pc.IsHitProtect())
                return;

            //God  status, do nothing
            if (pc.IsGod())
                return;


            bool ignoreCheck = false;

            if (pc.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
            {
                ignoreCheck = true;
            }

            if (pc.racePlayerInfo.isBigMario)
            {
                // Big racers get ReadyMarioHit and the hit effect and pass as Perfect, skipping
                // the buff and god state.
                ReadyMarioHit(pc.transform, 2.0f, 0.5f);
                pc.PlayerMarioHitEffect(transform.position);
                pc.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                return;
            }

            string playerId = pc.racePlayerInfo.playerId;
            
            bool hitStatus = LaunchBuffEffect(playerId, true, ignoreCheck);

            if (hitStatus)
            {
                LaunchGod(playerId);
                pc.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
            }

            // Runs for every contact that reached the hit check, whether hit or not.
            FinishTrigger();
        }
    }
}
