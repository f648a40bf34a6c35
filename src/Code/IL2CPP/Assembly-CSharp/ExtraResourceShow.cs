/*
 * Writes an integer count into a text label; SetContent leaves the Type image untouched.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ExtraResourceShow : MonoBehaviour
{
    public Image Type;
    public Text text;
    public void SetContent(int num)
    {
        text.text = num.ToString();
    }
}
