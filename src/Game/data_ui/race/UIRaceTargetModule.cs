/*
 * Shows a race's targets as a row of widgets and stars and reveals them one at a time, left to
 * right or, for certain target ids, right to left. InitRaceTarget binds each RaceTargetManager
 * target to the widget and star at the same index, shows only the first widget (or the last when
 * reversed) and sets the starting index. ShowNextTarget starts a coroutine that waits for the
 * current widget's animation, hides it and steps the index. It then shows the next widget, or the
 * lastTarget widget with a localized label once the index goes past either end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

public class UIRaceTargetModule : MonoBehaviour
{
    public Image[] levelStarBgArr;
    public Image[] levelStarArr;
    public UITargetInfo[] uiTargetInfoArr;
    public UITargetInfo lastTarget;
    public Text lbLastTarget;

    /// <summary>
    /// Overwritten for each target in the loop, so only the last target in the list decides the
    /// direction.
    /// </summary>
    private bool _isReverse;


    private int _curTargetIndex;



    public void InitRaceTarget()
    {
        var targetList = SingletonBase<RaceTargetManager>.getInstance().targetList;
        for (int i = 0, iMax = targetList.Count; i < iMax; i++)
        {
            var targetInfo = targetList[i];

            // Target ids 1, 6 and 21 select reverse order.
            if (targetInfo.targetId == 1 || targetInfo.targetId == 6 || targetInfo.targetId == 21)
            {
                //侧目标倒序
                _isReverse = true;
            }
            else
            {
                _isReverse = false;
            }
            // Indexed by target position, so uiTargetInfoArr and levelStarArr need at least as
            // many entries as targetList.
            uiTargetInfoArr[i].imgStar = levelStarArr[i];
            uiTargetInfoArr[i].InitTargetInfo(targetInfo);
            targetInfo.uiTargetInfo = uiTargetInfoArr[i];
        }


        for (int i = 0, imax = uiTargetInfoArr.Length; i < imax; i++)
        {
            if (_isReverse)
            {
                if (i == imax - 1)
                {
                    uiTargetInfoArr[i].gameObject.SetActive(true);
                }
                else
                {
                    uiTargetInfoArr[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (i == 0)
                {
                    uiTargetInfoArr[i].gameObject.SetActive(true);
                }
                else
                {
                    uiTargetInfoArr[i].gameObject.SetActive(false);
                }
            }
        }

        // All stars are shown in reverse mode and all are hidden otherwise.
        for (int i = 0, iMax = levelStarArr.Length; i < iMax; i++)
        {
            if (_isReverse)
            {
                levelStarArr[i].gameObject.SetActive(true);
            }
            else
            {
                levelStarArr[i].gameObject.SetActive(false);
            }
        }


        if (_isReverse)
        {
            // Example: with 3 widgets, reverse mode starts at index 2 and counts down.
            _curTargetIndex = uiTargetInfoArr.Length - 1;
        }
        else
        {
            _curTargetIndex = 0;
        }

        lastTarget.gameObject.SetActive(false);

    }


    public void ShowRaceTarget()
    {
        for (int i = 0, iMax = uiTargetInfoArr.Length; i < iMax; i++)
        {
            uiTargetInfoArr[i].gameObject.SetActive(true);
        }
        for (int i = 0, iMax = levelStarBgArr.Length; i < iMax; i++)
        {
            levelStarBgArr[i].gameObject.SetActive(true);
        }
        lastTarget.gameObject.SetActive(true);
    }

    public void HideRaceTarget()
    {
        for (int i = 0, iMax = uiTargetInfoArr.Length; i < iMax; i++)
        {
            uiTargetInfoArr[i].gameObject.SetActive(false);
        }
        for (int i = 0, iMax = levelStarBgArr.Length; i < iMax; i++)
        {
            levelStarBgArr[i].gameObject.SetActive(false);
        }
        lastTarget.gameObject.SetActive(false);
    }

    public void ShowNextTarget()
    {
        StartCoroutine(ShowNextTargetCoroutine());
    }


    private IEnumerator ShowNextTargetCoroutine()
    {
        // Polls every 0.1s while isAct is set, so hiding never cuts into a running animation.
        while (uiTargetInfoArr[_curTargetIndex].isAct)
        {
            yield return new WaitForSeconds(0.1f);
        }

        uiTargetInfoArr[_curTargetIndex].HideAct(0.1f);

        if (_isReverse)
        {
            _curTargetIndex--;
        }
        else
        {
            _curTargetIndex++;
        }

        // Example: forward mode with 3 widgets moves index 2 to 3, so this block is skipped and
        // the lastTarget branch runs.
        if (_curTargetIndex >= 0 && _curTargetIndex < uiTargetInfoArr.Length)
        {
            while (uiTargetInfoArr[_curTargetIndex].isAct)
            {
                yield return new WaitForSeconds(0.1f);
            }
            uiTargetInfoArr[_curTargetIndex].gameObject.SetActive(true);
            uiTargetInfoArr[_curTargetIndex].ShowAct(0.5f);
        }
        // Reached once the index has stepped off either end of the array.
        if (_curTargetIndex >= uiTargetInfoArr.Length || _curTargetIndex < 0)
        {
            lastTarget.gameObject.SetActive(true);
            lastTarget.ShowAct(0.5f);
            lbLastTarget.text = SingletonBase<ConfigDataModel>.getInstance()
                .GetBpWordById("last_target");
        }
        yield break;
    }

    /// <summary>
    /// The next ShowNextTarget starts from this index, so it has to lie within uiTargetInfoArr.
    /// </summary>
    public void SetCurTargetIndex(int index)
    {
        _curTargetIndex = index;
    }
}
