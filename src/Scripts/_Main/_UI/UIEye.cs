using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Drives an eye-opening screen overlay: a black mask image faded with DOTween, a caption looked up
/// by id, and Animator states for the eye itself.
/// </summary>
public class UIEye : MonoBehaviour
{
    public Image imgMaskUp;
    public Image imgMaskDown;
    public Image imgMask;
    public Text lbMoment;

    Animator _animator;

    /// <summary>
    /// Caption and mask start hidden.
    /// </summary>
    private void Awake()
    {
        _animator = GetComponent<Animator>();

        lbMoment.gameObject.SetActive(false);
        imgMask.gameObject.SetActive(false);
    }

    public void Hide()
    {
        imgMaskUp.gameObject.SetActive(false);
        imgMaskDown.gameObject.SetActive(false);
    }

    public void ShowMask()
    {
        imgMask.gameObject.SetActive(true);
        // Mask goes from transparent to opaque black over 0.5 seconds.
        imgMask.color = new Color(0, 0, 0, 0);
        imgMask.DOColor(new Color(0, 0, 0, 1), 0.5f);
    }

    public void ShowEyeText(string langId)
    {
        // Caption text comes from ConfigDataModel by id, then fades in over 0.5 seconds.
        lbMoment.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(langId);
        lbMoment.gameObject.SetActive(true);
        lbMoment.color = new Color(1, 1, 1, 0);
        lbMoment.DOColor(new Color(1, 1, 1, 1), 0.5f);
    }

    public void HideEyeText()
    {
        // Fades out but leaves the label active.
        lbMoment.DOColor(new Color(1, 1, 1, 0), 0.5f);
    }

    public void PlayEye()
    {
        // Mask is hidden before the eye animation so it does not cover it.
        imgMask.gameObject.SetActive(false);
        _animator.Play("zhenyandonghua");
    }

    public void PlayEye4CreatePlayer()
    {
        _animator.Play("zhenyandonghua2");
    }

    public void ShowMask4CreatePlayer()
    {
        imgMask.DOColor(Color.black, 0.5f);
    }

    public void HideMask4CreatePlayer()
    {
        imgMask.DOColor(new Color(0, 0, 0, 0), 1).SetDelay(1);
    }

    /// <summary>
    /// Starts fully black, then after 1 second fades to transparent over 1 second.
    /// </summary>
    public void InitMask4CreatePlayer()
    {
        imgMask.gameObject.SetActive(true);
        imgMask.color = Color.black;
        HideMask4CreatePlayer();
    }
}
