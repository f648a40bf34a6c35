/*
 * Plays short DOTween effects on UI Image and Text references: a drop-and-fade, a grow-then-hide
 * image burst with a particle object, a pop-up number and a fade-in of the before elements. Each
 * effect first kills tweens on its targets so a replay restarts, then resets scale, position or
 * alpha before starting new tweens, with delays chosen so moves and fades end together. The
 * properties fall back to this object's own Image or Text when the serialized field is empty.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ImageExtensionAni : MonoBehaviour
{
	public Image _img;
    public Text _txt;
    public Image _imgAfter;
    public Text _txtAfter;

	[HideInInspector]
	public Image Img
    {
        get
        {
            // Unity's overloaded bool test treats a destroyed object as missing, so the fallback
            // also covers that case.
            if (!_img)
            {
                _img = GetComponent<Image>();
            }
            return _img;
        }
    }
	[HideInInspector]
    public Text Txt
    {
        get
        {
            if (!_txt)
            {
                _txt = GetComponent<Text>();
            }
            return _txt;
        }
    }
	[HideInInspector]
    public Image ImgAfter
    {
        get
        {
            if (!_imgAfter)
            {
                _imgAfter = GetComponent<Image>();
            }
            return _imgAfter;
        }
    }
	[HideInInspector]
    public Text TxtAfter
    {
        get
        {
            if (!_txtAfter)
            {
                _txtAfter = GetComponent<Text>();
            }
            return _txtAfter;
        }
    }

    public Image _imgBefore;
    public Text _txtBefore;
	[HideInInspector]
    public Image ImgBefore
	{
		get
		{
			if (!_imgBefore)
			{
				_imgBefore = GetComponent<Image>();
			}
			return _imgBefore;
		}
    }
	[HideInInspector]
    public Text TxtBefore
	{
		get
		{
			if (!_txtBefore)
			{
				_txtBefore = GetComponent<Text>();
			}
			return _txtBefore;
		}
    }
	public GameObject Particysys;
    //主角星级特效的图片淡入淡出(默认动画为主角星级特效的)
    public void FallingDown()
    {
        //先清除上一轮的动画
        transform.DOKill();
        Img.DOKill(); 
        float high= 36;
        Img.SetFade(1);
        // Absolute local Y target of -36, not relative; the fade waits 0.5 s and lasts 0.5 s, so
        // both end at 1 s.
        transform.DOLocalMoveY(-high, 1f);
        Img.DOFade(0f, 0.5f).SetDelay(0.5f);
    
    }
    /// <summary>
    /// 图片动画设置 放大展示效果(主角星级特效使用)
    /// </summary>
    /// <param name="txtScale1">动画1结束比例</param>
    /// <param name="time1">动画1时间</param>
    /// <param name="txtScale2">动画2结束比例</param>
    /// <param name="time2">动画2时间</param>
    /// <param name="fadetime">动画消失时间</param>
    public void ImageTurnBig(float txtScale1= 0.64f, float time1=0.2f, float txtScale2=1.35f, float time2=0.3f,float  fadetime = 0.6f)
    {
        //先清除上一轮的动画
        _imgAfter.transform.DOKill();
        _imgAfter.DOKill();
        _imgAfter.gameObject.SetActive(true);

		ImageReset (_imgAfter);
        Particysys.Visible(false);
        _imgAfter.transform.DOScale(txtScale1, time1).OnComplete(()=>
        {
            Particysys.Visible(true);
			_imgAfter.transform.DOScale(txtScale2, time2);

        });
		// A zero-length fade delayed by fadetime acts as a timer: with defaults the growth ends at
		// 0.2 + 0.3 = 0.5 s, then at 0.6 s the image and particles hide.
		_imgAfter.DOFade(0f, 0f).SetDelay(fadetime).OnComplete(()=>
        {
             _imgAfter.gameObject.SetActive(false);
             Particysys.Visible(false);
        });
        
    }
    /// <summary>
    /// 图片动画设置 数字动画(技能培养\副本主角等级\公会等级页面数字部分)
    /// </summary>
    /// <param name="Scale1">开始动画时大小</param>
    /// <param name="time1">动画1时间</param>
    /// <param name="scale2">动画2时间时大小</param>
    /// <param name="time2">动画2时间</param>
    /// <param name="moveY">结束移动位置</param>
    /// <param name="time3">结束时移动时间</param>
    /// <param name="fadetime">消失时间</param>
    /// <param name="dulation">动画持续时间</param>
    public void NumberUpAni(float Scale1 = 2.0f, float time1 = 0.2f,float scale2 = 1.8f,float time2=0.1f, float moveY= 30.0f, float time3=0.7f, float  fadetime = 0.4f, float dulation = 1.0f)
    {
        //先清除上一轮的动画
        TxtReset(_txtAfter);
        _txtAfter.transform.DOKill();
        _txtAfter.DOKill();
        _txtAfter.DOFade(1f, 0f);
        _txtAfter.gameObject.SetActive(true);
        _txtAfter.transform.DOScale(Scale1, time1).OnComplete(() =>
        {
            _txtAfter.transform.DOScale(scale2, time2);
        });
		// Delays are dulation minus each duration so move and fade both end at dulation: defaults
		// give 0.3 s wait plus 0.7 s move and 0.6 s wait plus 0.4 s fade, both ending at 1 s.
		_txtAfter.transform.DOLocalMoveY(moveY, time3).SetDelay(dulation-time3);
		_txtAfter.DOFade(0f, fadetime).SetDelay(dulation-fadetime).OnComplete(()=>
        {
             _txtAfter.gameObject.SetActive(false);
        });

    }

    //图片的渐变效果
    public void TextImasgeFade(float dulation = 0.4f)
    {
        if (_txtBefore)
        {
            _txtBefore.DOKill();
            _txtBefore.DOFade(0, 0);
            _txtBefore.DOFade(1f, 0.2f).SetDelay(dulation);
        }
        if (_imgBefore)
        {
            _imgBefore.DOKill();
            _imgBefore.DOFade(0, 0);
            // The image waits a fixed 0.4 s whatever dulation is, while the text waits dulation.
            _imgBefore.DOFade(1f, 0.2f).SetDelay(0.4f);
        }

    }

    void TxtReset(Text UITxt)
    {
        // Resets local Y and Z to 0 so the NumberUpAni move starts from the baseline each time.
        UITxt.transform.localPosition = new Vector3(UITxt.transform.localPosition.x, 0, 0);
        UITxt.transform.localScale = new Vector3(1, 1, 1);
    }
	void ImageReset(Image UIImage)
	{
		UIImage.transform.localScale = new Vector3(1, 1, 1);
		UIImage.SetFade(1);
	}
}
