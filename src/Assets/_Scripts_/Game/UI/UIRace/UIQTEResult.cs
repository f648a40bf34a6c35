/*
 * Runs one floating QTE rating popup. Show moves it to a position, copies the rating sprite and
 * plays a random flight animation. isPlaying stays true for 1.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
public class UIQTEResult : MonoBehaviour
{
    public Image imgQteResult;
    public Animator qteAnimator;
    public bool isPlaying;
    private RectTransform _rectTransform;

    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        imgQteResult.gameObject.SetActive(false);
    }

    public void Show(Image img, Image imgFruit, int fruitCount, Vector2 pos)
    {
        imgQteResult.gameObject.SetActive(true);
        _rectTransform.anchoredPosition = pos;
        this.imgQteResult.sprite = img.sprite;

        // The integer range excludes 4, so one of three clips is played, with suffix 1 to 3.
        int index = Random.Range(1, 4);
        qteAnimator.Play("QTE_zi_guiji" + index, -1, 0);
        isPlaying = true;

        StartCoroutine(FinishAnimation());
    }

    IEnumerator FinishAnimation()
    {
        yield return new WaitForSeconds(1.2f);
        isPlaying = false;
    }
}
