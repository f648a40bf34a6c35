/*
 * Sets a level point image by index, zero-padding to two digits, so index 3 loads
 * "level_point_03".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UILevelItemSimple : MonoBehaviour
{
    public Image imgLevelPoint;
    public SingleUIResponse btnLevelItem;

    public void InitWithLevelPointIndex(int index)
    {
        var pointImgName = string.Format("level_point_{0:00}", index);
        uGUIPlayTool.LoadTextruePrefab(pointImgName, imgLevelPoint, true);
    }
}
