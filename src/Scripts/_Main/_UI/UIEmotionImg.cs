using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIEmotionImg : MonoBehaviour
{
    UICombo _uiCombo;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ChangeCryEmotion()
    {

    }

    /// <summary>
    /// Deactivates the whole GameObject, so it stays hidden until something activates it again.
    /// </summary>
    public void FinishDrop()
    {
        this.gameObject.SetActive(false);
    }
}
