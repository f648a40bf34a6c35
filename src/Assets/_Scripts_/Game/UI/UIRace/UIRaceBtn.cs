/*
 * Adds a PC key hint to a race button on the QQClient publisher: Start hides the button's own
 * image and spawns the key prefab as a child. On other publishers _btnPc stays null, and every
 * public method returns without effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRaceBtn : MonoBehaviour
{
    public KeyOrder keyOrder;
    public bool isGray;

    private UIRaceBtnPC _btnPc;

    private void Start()
    {
        if (GameManager.publisher == Publisher.QQClient)
        {
            this.GetComponent<Image>().enabled = false;
            Object prefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("2D/QQGame/btn_pc");
            GameObject obj = Instantiate(prefab) as GameObject;
            RectTransform rect = obj.GetComponent<RectTransform>();
            rect.SetParent(gameObject.GetComponent<RectTransform>());
            // As the first sibling it is drawn behind the other children, placed 199 units down.
            rect.SetAsFirstSibling();
            rect.anchoredPosition3D = new Vector3(0, -199, 0);
            rect.localScale = Vector3.one;
            if (keyOrder == KeyOrder.RightKey)
            {
                // Right-key buttons mirror the prefab horizontally.
                rect.localScale = new Vector3(-1, 1, 1);
            }
            _btnPc = obj.GetComponent<UIRaceBtnPC>();
            // It starts in the non-gray state; UINitroModule grays it through SetPcKeyGray.
            _btnPc.ShowPcKey(keyOrder, false);
        }
    }

    public void SetPcKeyGray(bool isGray)
    {
        if (_btnPc == null)
        {
            return;
        }
        _btnPc.ShowPcKey(keyOrder, isGray);
    }

    public void HidePcButton()
    {
        if (_btnPc == null)
        {
            return;
        }
        _btnPc.gameObject.SetActive(false);
    }

    public void ShowPcButton()
    {
        if (_btnPc == null)
        {
            return;
        }
        _btnPc.gameObject.SetActive(true);
    }
}
