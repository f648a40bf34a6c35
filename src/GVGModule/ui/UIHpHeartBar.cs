/*
 * Lays out a row of hearts from a template and maps a health value onto them. InitHp clones one
 * heart per HP_ONE_HEART of total health, placing them 45 units apart from the template's
 * position. It sets them without animation and hides the template. UpdateHp then marks each heart
 * full, half or empty.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class UIHpHeartBar : MonoBehaviour 
{
    public UIHpHeart hpHeartBase;

    int curHeartIndex;
    List<UIHpHeart> hpHeartList = new List<UIHpHeart>();

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitHp(float curHp, float totalHp)
    {        
		RectTransform baseRectTransform = hpHeartBase.gameObject.GetComponent<RectTransform>();

        int heartNum = (int)(totalHp / DalsarexConstant.HP_ONE_HEART);
        for (int i = 0; i < heartNum; i++)
        {
            GameObject go = uGUIPlayTool.CloneSingleObject(hpHeartBase.gameObject, this.transform);
			go.name = "heart_" + i;
            RectTransform trans = go.GetComponent<RectTransform>();
            trans.anchoredPosition3D = Vector3.zero;
            trans.anchoredPosition = baseRectTransform.anchoredPosition + Vector2.right * 45 * i;

            UIHpHeart heart = go.GetComponent<UIHpHeart>();
            hpHeartList.Add(heart);
        }

        UpdateHp(curHp, totalHp, false);
        hpHeartBase.gameObject.SetActive(false);

    }

    public void UpdateHp(float value, float totalValue, bool isAnim = true)
    {
        // If HP_ONE_HEART were 10, a value of 35 gives 3 full hearts, the remainder 5 makes index
        // 3 half, and the rest are empty. A remainder under 1 truncates to 0 and shows no half
        // heart.
        int fullHeartNum = (int)(value / DalsarexConstant.HP_ONE_HEART);
        int leftHalfValue = (int)(value % DalsarexConstant.HP_ONE_HEART);
        for (int i = 0; i < hpHeartList.Count; i++)
        {
            if (i < fullHeartNum)
            {
                hpHeartList[i].FullHeart(isAnim);
            }
            else if (i == fullHeartNum && leftHalfValue != 0)
            {
                hpHeartList[i].HalfHeart(isAnim);
            }
            else
            {
                hpHeartList[i].EmptyHeart(isAnim);
            }
        }

        // Index of the last full heart, or -1 when none is full.
        curHeartIndex = fullHeartNum - 1;
    }
}
