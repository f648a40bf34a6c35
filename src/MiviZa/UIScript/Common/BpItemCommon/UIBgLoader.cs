/*
 * In Start, sets the Image on this object to a 128×128 sprite loaded by uGUIPlayTool under bgName,
 * then enables the Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBgLoader : MonoBehaviour
{
    public string bgName;
    Image _bgImage;

    public int width = 128;
    public int height = 128;

    void Start()
    {
        _bgImage = GetComponent<Image>();

        _bgImage.sprite = uGUIPlayTool.LoadBytesSprite(bgName, 128, 128);
        
        _bgImage.enabled = true;
    }

    void Update()
    {

    }
}
