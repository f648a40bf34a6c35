/*
 * Runs a 3-2-1-GO countdown. UpdateCountDown takes the current step, shows the matching image,
 * hides the others, plays its sound and animates digits through NumberAction, while ResetCountDown
 * readies the panel for reuse. -1 closes the panel, and values outside -1 to 3 are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UICountDown : MonoBehaviour
{
    public Image cd3, cd2, cd1;
    public Animator cdGo;

    // Use this for initialization
    void Start()
    {
        cd3.gameObject.SetActive(false);
        cd2.gameObject.SetActive(false);
        cd1.gameObject.SetActive(false);
        cdGo.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ResetCountDown()
    {
        this.gameObject.SetActive(true);

        // NumberAction fades each digit to zero alpha, so colors must be restored before a new
        // countdown.
        cd1.color = Color.white;
        cd2.color = Color.white;
        cd3.color = Color.white;

        cd3.gameObject.SetActive(false);
        cd2.gameObject.SetActive(false);
        cd1.gameObject.SetActive(false);
        cdGo.gameObject.SetActive(false);
    }

    public void UpdateCountDown(int countDown)
    {
        if (countDown == -1)
        {
            this.CancelInvoke("CountDown");
            this.gameObject.SetActive(false);
        }
        else if (countDown == 0)
        {
            // GO plays its Animator state instead of the digit tween.
            cd3.gameObject.SetActive(false);
            cd2.gameObject.SetActive(false);
            cd1.gameObject.SetActive(false);
            cdGo.gameObject.SetActive(true);
            cdGo.Play("image_GO");
            SingletonBase<AudioManager>.GetInstance().PlayEffect("sound_cd_go", Camera.main.transform, 1f);
        }
        else if (countDown == 1)
        {
          	cd3.gameObject.SetActive(false);
            cd2.gameObject.SetActive(false);
            cd1.gameObject.SetActive(true);
            cdGo.gameObject.SetActive(false);
            NumberAction(cd1);
            SingletonBase<AudioManager>.GetInstance().PlayEffect("sound_cd_1", Camera.main.transform, 1f);
        }
        else if (countDown == 2)
        {
            cd3.gameObject.SetActive(false);
            cd2.gameObject.SetActive(true);
            cd1.gameObject.SetActive(false);
            cdGo.gameObject.SetActive(false);
            NumberAction(cd2);
            SingletonBase<AudioManager>.GetInstance().PlayEffect("sound_cd_2", Camera.main.transform, 1f);
        }
        else if (countDown == 3)
        {
            cd3.gameObject.SetActive(true);
            cd2.gameObject.SetActive(false);
            cd1.gameObject.SetActive(false);
            cdGo.gameObject.SetActive(false);
            NumberAction(cd3);
            SingletonBase<AudioManager>.GetInstance().PlayEffect("sound_cd_3", Camera.main.transform, 1f);
        }
    }

    /// <summary>
    /// Pops the digit from 0.3 scale to full size in 0.2 seconds, then after 0.85 seconds fades its
    /// alpha to 0 over 0.25 seconds, so it is gone about 1.1 seconds after the call.
    /// SetUpdate(true) runs both tweens on unscaled time, so they still play while Time.timeScale
    /// is 0.
    /// </summary>
    public virtual void NumberAction(Image number)
    {
        number.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        number.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.2f).SetEase(Ease.OutBounce).SetUpdate(true);
        number.DOColor(new Color(1.0f, 1.0f, 1.0f, 0f), 0.25f).SetDelay(0.85f).SetUpdate(true);
    }
}
