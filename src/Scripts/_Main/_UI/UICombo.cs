/*
 * Shows combo feedback after each QTE result: an emotion image whose sprite tier follows the combo
 * count, the count text, one of two effect objects chosen by the player's combo thresholds, and an
 * Animator clip for a hit or a drop. Show drives it all, ChangeEmotion swaps sprites only when the
 * tier changes, and FinishShow clears the stored result.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICombo : MonoBehaviour
{
    public Image imgComboEmotion;
    public Text txtComboCount;
    public Image[] imgEmotionArr;

    private int _emotionIndex;

    public GameObject effectComboGo1;
    public GameObject effectComboGo2;

    Animator _emotionAnimator;
    Animator _animator;

    RectTransform _rectTransform;

    QTEResult _playingResult = QTEResult.None;

    // Use this for initialization
    void Start()
    {
        _emotionAnimator = imgComboEmotion.GetComponent<Animator>();
        _animator = GetComponent<Animator>();
        _rectTransform = GetComponent<RectTransform>();

        effectComboGo1.SetActive(false);
        effectComboGo2.SetActive(false);
        imgComboEmotion.gameObject.SetActive(false);
        // -1 matches no tier, so the first ChangeEmotion call always applies a sprite.
        _emotionIndex = -1;
    }

    public void Show(QTEResult qteResult, RacePlayerInfo racePlayerInfo)
    {
        if (qteResult == QTEResult.None)
        {
            return;
        }
        else
        {
            int comboValue = racePlayerInfo.curCombo.GetValue();
            // Tiers: 10 to 49 gives 1, 50 to 99 gives 2, 100 and up gives 3, and below 10 the
            // emotion is left as it was. The show trigger fires only when tier 1 first activates
            // the image.
            if (10 <= comboValue && comboValue < 50)
            {
                if (!imgComboEmotion.gameObject.activeSelf)
                {
                    imgComboEmotion.gameObject.SetActive(true);
                    ChangeEmotion(1);
                    _emotionAnimator.SetTrigger("showTrigger");
                }
            }
            else if (50 <= comboValue && comboValue < 100)
            {
                imgComboEmotion.gameObject.SetActive(true);
                ChangeEmotion(2);
            }
            else if (100 <= comboValue)
            {
                imgComboEmotion.gameObject.SetActive(true);
                ChangeEmotion(3);
            }

            // A Bad or Miss restarts the drop clip from time 0 and hides both effects without
            // updating the count text.
            if (qteResult == QTEResult.Bad || qteResult == QTEResult.Miss)
            {
                _animator.Play("Effect_UI_QTE2", -1, 0);
                effectComboGo1.SetActive(false);
                effectComboGo2.SetActive(false);
                _emotionAnimator.SetTrigger("dropTrigger");
            }
            else
            {
                txtComboCount.text = comboValue.ToString();
                // With combo1 = 20 and combo2 = 50, a combo of 30 shows effect 1 and 60 shows
                // effect 2; below combo1 neither effect is changed.
                if (racePlayerInfo.combo1 <= comboValue && comboValue < racePlayerInfo.combo2)
                {
                    effectComboGo1.SetActive(true);
                    effectComboGo2.SetActive(false);
                }
                else if (comboValue >= racePlayerInfo.combo2)
                {
                    effectComboGo1.SetActive(false);
                    effectComboGo2.SetActive(true);
                }

                // Normalized time 0 restarts the clip even if it is already playing.
                _animator.Play("Effect_UI_QTE3", -1, 0);
            }
            _playingResult = qteResult;
        }
    }

    void UpdateQteInfo(QTEInfoType qteInfo)
    {

    }

    public void FinishShow()
    {
        _playingResult = QTEResult.None;
    }


    /// <summary>
    /// Tier numbers index imgEmotionArr directly, so tier 3 needs at least four entries; values
    /// above 3 are ignored.
    /// </summary>
    public void ChangeEmotion(int emIndex)
    {
        if (emIndex > 3)
        {
            return;
        }

        if (_emotionIndex != emIndex)
        {
            imgComboEmotion.color = Color.white;

            _emotionIndex = emIndex;
			imgComboEmotion.sprite = imgEmotionArr[_emotionIndex].sprite;
        }
    }
}
