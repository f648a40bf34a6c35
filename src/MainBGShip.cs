/*
 * Shows the ship image for the player's VIP ship id next to the player icon, loading each ship
 * prefab once and caching it per id. RefreshShip refreshes the icon, hides every cached ship and
 * shows only the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainBGShip : MonoBehaviour
{
    public Image NameBarFrame;

    //玩家头像
    [SerializeField]
    public UIPlayerIconItem PlayerIcon;

    Dictionary<int, GameObject> shipDict = new Dictionary<int, GameObject>();
    void Awake()
    {
    }
    void OnEnable()
    {
    }

    //刷新头像框
    public void RefreshIcon()
    {
        PlayerIcon.UpdatePlayerIcon();
    }
    //刷新背景框
    public void RefreshBGPlayerFrame()
    {
        int id = GameManager._Player.GetVip.VipShipId;
    }

    //刷新左下角玩家bg
    public void RefreshShip()
    {
        RefreshBGPlayerFrame();
        RefreshIcon();
        foreach (var item in shipDict)
        {
            if (item.Value != null)
            {
                item.Value.SetActive(false);
            }
        }

        GameObject ship = getShip(GameManager._Player.GetVip.VipShipId);
        if (ship)
        {
            ship.SetActive(true);
        }

    }

    private GameObject getShip(int id)
    {
        if (shipDict.ContainsKey(id))
        {
            return shipDict[id];
        }

        var bgObj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Sprite/VipShip/MainShipImg" + id, true);

        GameObject ship = uGUIPlayTool.AddChild(bgObj, this.transform);
        RectTransform shipRect = ship.transform as RectTransform;
        shipRect.anchoredPosition = Vector2.zero;

        // Ship 0 is moved to the first sibling, so it draws behind the other children.
        if (id == 0)
        {
            ship.transform.SetSiblingIndex(0);
        }
        // Cached per id, so switching back to an earlier ship reuses its object instead of loading
        // it again.
        shipDict.Add(id, ship);


        return ship;
    }
    public void ShowBg(bool show)
    {

    }
}
