/*
 * Runs a hold-and-release curve QTE. StartCurve reads the good and perfect ranges and the speed,
 * shows only the slider for the curve's direction and sizes a padding rect marking the perfect
 * zone. While the button is held, Update fills that slider and plays a perfect effect the first
 * time the score enters the perfect range. OnQteBtnUp grades the release once per curve. EndCurve
 * grades a still-held press or reports a Miss to the player controller, then resets all state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurveModule : MonoBehaviour
{
    public SingleUIResponse rightOptionBtn;
    public SingleUIResponse leftOptionBtn;

    private bool _isCurveStart = false;
    private bool _haveQteResult = false;
    private bool _isQteBtnDown = false;

    /// <summary>
    /// Defaults to Bad and holds the last grade.
    /// </summary>
    private QTEResult mQTE_Rst = QTEResult.Bad;

    public Slider rightQTE_Sld;
    public Slider leftQTE_Sld;

    public RectTransform rightPaddingRect;
    public RectTransform leftPaddingRect;

    public Image curveArrow;
    
    public RectTransform perfectEffect;

    // Event
    System.Action<float> updateSliderMethod;


    Vector2 _goodRange;
    Vector2 _perfectRange;
    /// <summary>
    /// Slider fill per second while held.
    /// </summary>
    float _sliderDamping;

    /// <summary>
    /// Pixels per score unit, set in Start from each slider's width.
    /// </summary>
    int mRightPaddingScale = 0;
    int mLeftPaddingScale = 0;

    // Use this for initialization
    void Start()
    {
        RectTransform rightSldRectTrans = rightQTE_Sld.fillRect.parent.GetComponent<RectTransform>();
        RectTransform leftSldRectTrans = leftQTE_Sld.fillRect.parent.GetComponent<RectTransform>();
        float maxCRange = GlobalConstant.QTE_CURVE_C_RANGE.y;
        // e.g. a 400-wide fill area with a range top of 100 gives 4 pixels per unit; flooring
        // drops fractions, so 450 also gives 4.
        mRightPaddingScale = Mathf.FloorToInt(rightSldRectTrans.sizeDelta.x / maxCRange);
        mLeftPaddingScale = Mathf.FloorToInt(leftSldRectTrans.sizeDelta.x / maxCRange);
    }

    public void ShowQTECurve()
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        curveArrow.enabled = false;
    }

    public void HideQTECurve()
    {
        _isCurveStart = false;
        _haveQteResult = false;
        _isQteBtnDown = false;
        updateSliderMethod = null;

        HideOptions();
        this.gameObject.SetActive(false);
    }

    public void StartCurve(CurveInfo curveInfo)
    {
        _isCurveStart = true;

        _goodRange = curveInfo.GetGoodRange();
        _perfectRange = curveInfo.GetPerfectRange();
        _sliderDamping = curveInfo.slideDamp;
        // Also sets updateSliderMethod, which decides which slider Update fills.
        ToggleQTE_OPGos(curveInfo.curveDirection);

        curveArrow.enabled = true;

        // The arrow art is mirrored on X for right curves.
        if (curveInfo.curveDirection == CurveDirection.Right)
		{
            curveArrow.rectTransform.localScale = new Vector3(-1f, 1f, 1f);
        }
		else
		{
            curveArrow.rectTransform.localScale = new Vector3(1f, 1f, 1f);
        }

        // Cleared so the perfect effect can play again in this curve.
        isHitPefect = false;
	}

	public void EndCurve()
	{
        // With no result yet, a held button is graded as a release on the visible side; otherwise
        // the player controller receives a Miss.
        if (!_haveQteResult)
        {
            if (_isQteBtnDown)
            {
                _isQteBtnDown = false;
                this.OnQteBtnUp(rightOptionBtn.Visiable);
            }
            else
            {
                RaceScene.getInstance().GetYourPlayerController().DoCurveQTEExtra(QTEResult.Miss);
            }
        }

        // Sliders go back to 0 and all flags clear so the next StartCurve begins fresh.
        _haveQteResult = false;
        _isCurveStart = false;
        _isQteBtnDown = false;
        updateSliderMethod = null;

        leftQTE_Sld.value = 0;
        rightQTE_Sld.value = 0;

        HideOptions();
        curveArrow.enabled = false;
    }

    /// <summary>
    /// Ignored after grading, so a second press in the same curve does not move the slider.
    /// </summary>
    public void OnQteBtnClick()
    {
        if (!_haveQteResult)
        {
            _isQteBtnDown = true;
        }
    }

    /// <summary>
    /// Score is the slider value times the range top, e.g. 0.75 with a top of 100 gives 75. Perfect
    /// is checked before good, so a score in both counts as Perfect, and a second release returns
    /// None.
    /// </summary>
    public QTEResult OnQteBtnUp(bool isRight)
    {
        if (!_haveQteResult)
        {
            _isQteBtnDown = false;
            _haveQteResult = true;

            Slider targetSld = isRight ? rightQTE_Sld : leftQTE_Sld;

            float rst = CalculateScore(targetSld);
            if (uGUIPlayTool.VectorContain(rst, _perfectRange))
            {
				mQTE_Rst = QTEResult.Perfect;
            }
            else if (uGUIPlayTool.VectorContain(rst, _goodRange))
            {
				mQTE_Rst = QTEResult.Good;
            }
            else
            {
				mQTE_Rst = QTEResult.Bad;
            }

            return mQTE_Rst;
        }

        return QTEResult.None;
    }

	/// <summary>
    /// 新手引導部分，保持霸體
	/// </summary>
    public void Up4Guide()
	{
        // Clears the held state without grading, so the slider stops; unless graded later,
        // EndCurve then reports a Miss.
        _isQteBtnDown = false;
	}


	private float CalculateScore(Slider targetSld)
    {
        float sldValue = targetSld.value;
        float maxScore = GlobalConstant.QTE_CURVE_C_RANGE.y;

        return maxScore * sldValue;
    }

    void OnEnable()
    {
        HideOptions();
        // Enabling also clears the QTE results held by UIRacePlayerController.
        UIRacePlayerController.Instance.ClearQTEResult();
    }

    void HideOptions()
    {
        rightOptionBtn.Visiable = false;
        leftOptionBtn.Visiable = false;
        TogglePaddingRect(leftPaddingRect, false);
        TogglePaddingRect(rightPaddingRect, false);
    }

    void TogglePaddingRect(RectTransform rect, bool isVisiable)
    {
        // SetActive is called only when the state differs.
        if (rect.gameObject.activeSelf != isVisiable)
        {
            rect.gameObject.SetActive(isVisiable);
        }
    }

    void ToggleQTE_OPGos(CurveDirection orient)
    {
        if (orient == CurveDirection.Left)
        {
            leftOptionBtn.Visiable = true;
            TogglePaddingRect(leftPaddingRect, true);
            updateSliderMethod = UpdateLeftSliderBar;

            // On the right slider, (x, y) insets the zone x from the left and y from the right;
            // the left slider swaps them, mirroring the zone.
            Vector2 pddCalcV = CalcPerfectPaddingSize(leftPaddingRect, mLeftPaddingScale);
            leftPaddingRect.offsetMin = new Vector2(pddCalcV.y, leftPaddingRect.offsetMin.y);
            leftPaddingRect.offsetMax = new Vector2(-pddCalcV.x, leftPaddingRect.offsetMax.y);
            perfectEffect.transform.position = leftPaddingRect.transform.position;
        }
        else
        {
            rightOptionBtn.Visiable = true;
            TogglePaddingRect(rightPaddingRect, true);
            updateSliderMethod = UpdateRightSliderBar;

			Vector2 pddCalcV = CalcPerfectPaddingSize(rightPaddingRect, mRightPaddingScale);
            rightPaddingRect.offsetMin = new Vector2(pddCalcV.x, rightPaddingRect.offsetMin.y);
            rightPaddingRect.offsetMax = new Vector2(-pddCalcV.y, rightPaddingRect.offsetMax.y);
            perfectEffect.transform.position = rightPaddingRect.transform.position;
        }
    }

	Vector2 CalcPerfectPaddingSize(RectTransform paddingRect, int paddingScale)
	{
        // e.g. scale 4, perfect range (70, 90) and top 100 give a left inset of 280 and a right
        // inset of 40.
        float leftValue = paddingScale * _perfectRange.x;
        float rightValue = paddingScale * (GlobalConstant.QTE_CURVE_C_RANGE.y - _perfectRange.y);

        return new Vector2(leftValue, rightValue);
    }

    // Update is called once per frame
    void Update()
    {
        // Fill advances only between StartCurve and EndCurve, and only while the button is held.
        if (!_isCurveStart || !_isQteBtnDown)
        {
            return;
        }

        if (updateSliderMethod != null)
        {
            float detla = Time.deltaTime * _sliderDamping;
            updateSliderMethod(detla);
        }
    }

    bool isHitPefect = false;

    void UpdateLeftSliderBar(float delta)
    {
        // Stops once full; a press held at 1 keeps the value until release.
        if (leftQTE_Sld.value < 1f)
        {
            UpdateSliderBar(leftQTE_Sld, delta);
        }
    }

    void UpdateRightSliderBar(float delta)
    {
        if (rightQTE_Sld.value < 1f)
        {
            UpdateSliderBar(rightQTE_Sld, delta);
        }
    }

    void UpdateSliderBar(Slider sld, float delta)
    {
        float sldPar = sld.value + delta;

        sldPar = Mathf.Min(1, sldPar);
        sld.value = sldPar;

        // The perfect effect starts at most once per curve, when the score first lands in the
        // perfect range.
        if (!isHitPefect)
        {
            float rst = CalculateScore(sld);
            if (uGUIPlayTool.VectorContain(rst, _perfectRange))
            {
                perfectEffect.gameObject.SetActive(true);
                perfectEffect.gameObject.SendMessage("PlayEffect");
                isHitPefect = true;
            }
        }
    }
}
