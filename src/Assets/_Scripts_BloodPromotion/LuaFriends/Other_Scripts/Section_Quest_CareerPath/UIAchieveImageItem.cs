/*
 * Shows one achievement cell: loads the task icon and names; for a locked task it greys the icon
 * with a shared grayscale material and shows the lock marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchieveImageItem:UIScriptItem
{
    public Image icon;
    public Image frame;
    public GameObject iconLock;
	public Text nameNor;
	public Text nameIn;
    /// <summary>
    /// Static, so the material is loaded on first use and shared by every cell; setting the
    /// material to null returns the Image to its default.
    /// </summary>
    static Material imageMat;

    /// <summary>
    /// 刷新界面显示
    /// </summary>
    public void SetContent(DataTask taskInfo, bool isUnlock)
    {
        if (imageMat == null)
        {
            imageMat = Resources.Load("iShader/UIGrayScale") as Material;
        }
        
        uGUIPlayTool.LoadTextruePrefab(taskInfo.taskIcon, icon, true);
        if (isUnlock)
        {
            icon.material = null;
        }
        else
        {
            icon.material = imageMat;
        }
        iconLock.SetActive(!isUnlock);
        nameNor.text = this.GetLangConstant(taskInfo.taskName);
        nameIn.text = this.GetLangConstant(taskInfo.taskName);
    }
}
