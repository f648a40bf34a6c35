/*
 * Drives the race nitro bar and trigger button for the local player. Initialize binds the player's
 * nitro manager and sizes the bars, capsule and particles from its maximum. Until Initialize runs,
 * the entry points that check for a manager return early, and the others would dereference null.
 * CollectNitro pushes pickups into the manager and eases the syrup slider toward the new level.
 * Update drains nitro during a release and ends it through SetCompletion. The trigger button's
 * enabled flag doubles as the ready state: sprites, PC key gray, bar gray and effects are swapped
 * only when readiness changes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UINitroModule : MonoBehaviour
{
    public RectTransform nitroCapsule;
    public Image nitroSliderBg1;
    public Image nitroSliderBg2;
    public Slider nitroSlider;       // 试管糖浆
    public Slider nitroSliderRed;    // 红色加速sliderbar
    public Image nitroSliderFill;       // 试管糖浆
    public RectTransform sliderTrans; // 爆发条轨迹
    public SingleUIResponse triggerBtn; // 氮气按钮

    public GameObject effectBtn;
    public GameObject effectBtnMax;
    public RectTransform effectSlider; // 爆发条库区
    public RectTransform effectSliderMax; // 爆发条库区(满)

    public ParticleSystem nitroBarParticle;
    public ParticleSystem nitroThunderParticle;
    public ParticleSystem nitroMaxBarParticle;
    public ParticleSystem nitroMaxThunderParticle;
    public ParticleSystem nitroCapsuleParticle;

    public Image imgBtnNitro0;
    public Image imgBtnNitro1;
    public Image imgNitroCapsule1;

    /// <summary>
    /// Added to the manager's storage rate before it is written to a slider, so a rate of 40 is
    /// shown as 45 and an empty store is shown as 5.
    /// </summary>
    private float _nitroSliedFixValue = 5f; // 氮气试管库底100%至0%倾角修正值
    /// <summary>
    /// Bar width is nitroMax times this factor, so nitroMax 200 gives a 170-unit bar.
    /// </summary>
    private float _nitroSlideFactor = 0.85f; // 糖浆条长度倍数
    private Image _triggerBtnImage;
    /// <summary>
    /// Collect animation state: while this is set, Update eases _currentSlideValue toward
    /// _targetSlideValue and writes the result to both sliders.
    /// </summary>
    private bool _isAddAnimate;
    private float _targetSlideValue;
    private float _currentSlideValue;

    RaceNitroManager _nitroManager;
    Animator _nitroCapsuleAnimator;
    UIRaceBtn _triggerRaceBtn;

    #region sync data
    Material _grayMat;
    #endregion

    void Awake()
    {
        if (_triggerBtnImage == null)
        {
            _triggerBtnImage = triggerBtn.transform.GetComponent<Image>();
        }
        // All effect objects start hidden. Only UpdateTriggerBtn, CollectNitro and
        // UpdateNitroMaxEffect turn them on, once the manager reports enough nitro or HP
        // consumption.
        effectSliderMax.gameObject.SetActive(false);

        _nitroCapsuleAnimator = nitroCapsule.GetComponent<Animator>();
        _triggerRaceBtn = triggerBtn.gameObject.GetComponent<UIRaceBtn>();

        // The gray material is loaded once here and shared by SetNitroBarGray; assigning null
        // there restores the default UI material.
        _grayMat = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iShader/UIGrayScale") as Material;

        effectBtn.SetActive(false);
        effectSlider.gameObject.SetActive(false);
        effectBtnMax.SetActive(false);
    }

    /// <summary>
    /// Must run before ShowNitroFunc, CollectNitro and the other members, because it is the only
    /// place _nitroManager is set; it also activates the module.
    /// </summary>
    public void Initialize()
    {
        if (_nitroManager == null)
        {
            _nitroManager = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.nitroMgr;
        }
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }


        float width = _nitroManager.nitroMax * _nitroSlideFactor;
        Vector2 v2Size = nitroSliderBg1.rectTransform.sizeDelta;
        v2Size.x = width;
        nitroSliderBg1.rectTransform.sizeDelta = v2Size;
        Vector2 posSD = effectSliderMax.anchoredPosition;
        // Left-aligns the effect areas to the bar. Width 170 gives x = -(190)/2 + 10 = -85; the
        // capsule below uses +13 instead, giving -82.
        posSD.x = -(width + 20) / 2 + 10;
        effectSliderMax.anchoredPosition = posSD;
        effectSlider.anchoredPosition = posSD;
        posSD = nitroCapsule.anchoredPosition;
        posSD.x = -(width + 20) / 2 + 13;
        nitroCapsule.anchoredPosition = posSD;

        // 根据条的长度设置粒子效果
        nitroBarParticle.startLifetime = 0.0016521739f * width;
        // Both bar particle lifetimes scale linearly with the bar width.
        nitroMaxBarParticle.startLifetime = 0.0013478261f * width;
        // The thunder effects are stretched by width/230 and shifted along x by that ratio times
        // 222/1.6. Width 230 gives scale 1 and x 138.75.
        float nitroThunberRate = width / 230;
        nitroThunderParticle.transform.localScale = new Vector3(nitroThunberRate, 1, 1);
        nitroThunderParticle.transform.localPosition = new Vector3(nitroThunberRate * 222 / 1.6f, 0, 0);
        nitroMaxThunderParticle.transform.localScale = new Vector3(nitroThunberRate, 1, 1);
        nitroMaxThunderParticle.transform.localPosition = new Vector3(nitroThunberRate * 222 / 1.6f, 0, 0);

        // The second background and both sliders get the same width, so the fill, the red bar and
        // the tracks line up.
        v2Size = nitroSliderBg2.rectTransform.sizeDelta;
        v2Size.x = width;
        nitroSliderBg2.rectTransform.sizeDelta = v2Size;
        v2Size = nitroSlider.gameObject.GetComponent<RectTransform>().sizeDelta;
        v2Size.x = width;
        nitroSlider.gameObject.GetComponent<RectTransform>().sizeDelta = v2Size;
        v2Size = nitroSliderRed.gameObject.GetComponent<RectTransform>().sizeDelta;
        v2Size.x = width;
        nitroSliderRed.gameObject.GetComponent<RectTransform>().sizeDelta = v2Size;

        imgNitroCapsule1.gameObject.SetActive(true);
    }

    // 显示可主动触发氮气功能条，直接刷界面
    public void ShowNitroFunc(bool isHideBtn = false)
    {
        if (_nitroManager == null)
        {
            return;
        }
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // Calls the manager with a zero delta before UpdateTriggerBtn reads IsAccumEnough;
        // SetCompletion takes the same step.
        _nitroManager.AddNitroValue(0);
        UpdateTriggerBtn();

        // Hiding comes after UpdateTriggerBtn, so the button's sprite and enabled state are
        // already correct when it is shown again.
        if (isHideBtn)
        {
            HideTriggerBtn();
        }
        // Set directly with no easing; nitroSliderRed keeps its current value.
        nitroSlider.value = _nitroManager.GetNitroStorageRate() + _nitroSliedFixValue;
        UpdateNitroMaxEffect();
    }

    /// <summary>
    /// Requires Initialize. A consume speed of 0 switches to the max variants and hides the normal
    /// ones. Otherwise the max variants are hidden, and the normal effects are shown only when
    /// nitro is enough or HP consumption is positive; in any other case they keep their current
    /// state.
    /// </summary>
    public void UpdateNitroMaxEffect()
    {
        if (_nitroManager.nitroConsumeSpeed == 0)
        {
            effectBtnMax.SetActive(true);
            effectSliderMax.gameObject.SetActive(true);
            effectBtn.SetActive(false);
            effectSlider.gameObject.SetActive(false);
        }
        else
        {
            effectBtnMax.SetActive(false);
            effectSliderMax.gameObject.SetActive(false);
            if (_nitroManager.IsAccumEnough || _nitroManager.nitroHpConsumeSpeed > 0)
            {
                effectBtn.SetActive(true);
                effectSlider.gameObject.SetActive(true);
            }
        }
    }

    public void CloseNitroFunc()
    {
        // Deactivating stops Update, so SetCompletion is called to clear the animation and end any
        // running nitro on the manager.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
        SetCompletion();
    }

    public void HideNitroSliderBar()
    {
        sliderTrans.gameObject.SetActive(false);
    }

    public void ShowNitroSliderBar()
    {
        sliderTrans.gameObject.SetActive(true);
    }

    public void HideTriggerBtn()
    {
        triggerBtn.gameObject.SetActive(false);
    }

    public void ShowTriggerBtn()
    {
        triggerBtn.gameObject.SetActive(true);
    }

    void Update()
    {
        // During a release the manager is drained every frame, and ConsumeNitro returning false
        // ends the release through SetCompletion. The red slider mirrors the syrup slider.
        if (_nitroManager != null && _nitroManager.isRelease)
        {
            bool isEnding = _nitroManager.ConsumeNitro();
            nitroSlider.value = _nitroManager.GetNitroStorageRate() + _nitroSliedFixValue;
            nitroSliderRed.value = nitroSlider.value;

            if (!isEnding)
            {
                SetCompletion();
            }
        }

        if (_isAddAnimate)
        {   
            // Exponential easing: with current 20, target 60 and deltaTime times damping equal to
            // 0.1, the value becomes 24. Once within 1 of the target it snaps and the animation
            // stops.
            _currentSlideValue = Mathf.Lerp(_currentSlideValue, _targetSlideValue, Time.deltaTime *  GlobalConstant.NITRO_COLLECT_DAMPING);
            if (Mathf.Abs(_currentSlideValue - _targetSlideValue) < 1f)
            {
                _currentSlideValue = _targetSlideValue;
                _isAddAnimate = false;
            }
            nitroSlider.value = _currentSlideValue;
            nitroSliderRed.value = _currentSlideValue;
        }
    }

    /// <summary>
    /// Compares readiness with triggerBtn.enabled and acts only on a change, so repeated calls
    /// leave the sprites and effects untouched.
    /// </summary>
    void UpdateTriggerBtn()
    {
        if (_triggerBtnImage == null)
        {
            _triggerBtnImage = triggerBtn.transform.GetComponent<Image>();
        }

        if (_nitroManager.IsAccumEnough || _nitroManager.nitroHpConsumeSpeed > 0)
        {
            if (!triggerBtn.enabled)
            {
                _triggerBtnImage.sprite = imgBtnNitro1.sprite;
                triggerBtn.enabled = true;
                _triggerRaceBtn.SetPcKeyGray(false);

                // 氮气气液
                SetNitroBarGray(false);
                effectBtn.SetActive(true);
                effectSlider.gameObject.SetActive(true);

            }
        }
        else
        {
            if (triggerBtn.enabled)
            {
                _triggerBtnImage.sprite = imgBtnNitro0.sprite;
                triggerBtn.enabled = false;
                _triggerRaceBtn.SetPcKeyGray(true);

                // 氮气气液
                SetNitroBarGray(true);
                effectBtn.SetActive(false);
                effectSlider.gameObject.SetActive(false);
            }
        }
    }

    // 氮气执行完毕结束一切数值工作
    private void SetCompletion()
    {
        // Resets the collect animation, refreshes the button from the manager and calls EndNitro
        // last. With no manager bound, only the UI state is reset.
        if (_nitroManager != null)
        {
            _nitroManager.AddNitroValue(0);
        }
        _currentSlideValue = 0;
        _targetSlideValue = 0;
        _isAddAnimate = false;
        UpdateTriggerBtn();
        if (_nitroManager != null)
        {
            _nitroManager.EndNitro();
        }
    }

    // 外部调用，表示收集获得氮气
    public void CollectNitro(int deltaValue, bool needEffect = false)
    {
        // Positive pickups are ignored once the store is full; zero or negative deltas still pass.
        if (_nitroManager == null || (deltaValue > 0 && _nitroManager.IsAccumMax))
        {
            return;
        }

        // The manager is updated even when the module is hidden; only the visuals below are
        // skipped.
        bool isEnough = _nitroManager.AddNitroValue(deltaValue);
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (needEffect)
        {
            _nitroCapsuleAnimator.Play("duangduangduang");
            nitroCapsuleParticle.Play();
        }

        // While a release runs, Update owns the slider, so no animation is started.
        if (_nitroManager.isRelease)
        {
            return;
        }

        // 如果正在collect动画过程中，变化尽快收回
        if (_isAddAnimate)
        {
            // An unfinished collect animation first jumps to its old target.
            nitroSlider.value = _targetSlideValue;
        }
        if (isEnough && !triggerBtn.enabled)
        {
            _triggerBtnImage.sprite = imgBtnNitro1.sprite;
            triggerBtn.enabled = true;
            _triggerRaceBtn.SetPcKeyGray(false);

            // 氮气气液
            SetNitroBarGray(false);
            effectBtn.SetActive(true);
            effectSlider.gameObject.SetActive(true);

        }
        else if (!isEnough && triggerBtn.enabled)
        {
            _triggerBtnImage.sprite = imgBtnNitro0.sprite;
            triggerBtn.enabled = false;
            _triggerRaceBtn.SetPcKeyGray(true);

            // 氮气气液
            SetNitroBarGray(true);
            effectBtn.SetActive(false);
            effectSlider.gameObject.SetActive(false);
        }
        _targetSlideValue = _nitroManager.GetNitroStorageRate() + _nitroSliedFixValue;
        // Gains ease in through Update, starting from the slider's current value. Losses jump at
        // once, and the red slider follows over 0.3 s with a DOTween tween, so the drop trails
        // behind.
        if (deltaValue > 0)
        {
            _currentSlideValue = nitroSlider.value;
            _isAddAnimate = true;
        }
        else
        {
            nitroSlider.value = _targetSlideValue;
            nitroSliderRed.DOValue(nitroSlider.value, 0.3f);           
            _isAddAnimate = false;
        }
    }

    /// <returns>氮气是否是合法有效可以使用的</returns>
    public bool OnNitroRelease()
    {
        // On success the collect animation is cancelled, so Update's release block alone drives
        // the sliders.
        bool isSuccess = _nitroManager.LaunchNitro();
        if (isSuccess)
        {
            _isAddAnimate = false;
        }
        return isSuccess;
    }

    public void StopNitroEffect()
    {
        // Calls StopNitro and then SetCompletion, which also calls EndNitro on the manager.
        _nitroManager.StopNitro();
        SetCompletion();
    }

    /// <summary>
    /// 氮气条是否显示出来
    /// </summary>
    public bool IsCanNitro()
    {
        // True only if the module is active and the trigger button is both visible and enabled,
        // which is the ready state set above.
        return this.gameObject.activeSelf && triggerBtn.Visiable && triggerBtn.enabled;
    }

    /// <summary>
    /// 氮气条灰度
    /// </summary>
    private void SetNitroBarGray(bool isGray)
    {
        if (isGray)
        {
            nitroSliderBg1.material = _grayMat;
            imgNitroCapsule1.material = _grayMat;
            nitroSliderFill.material = _grayMat;
        }
        else
        {
            nitroSliderBg1.material = null;
            imgNitroCapsule1.material = null;
            nitroSliderFill.material = null;
        }
    }
}
