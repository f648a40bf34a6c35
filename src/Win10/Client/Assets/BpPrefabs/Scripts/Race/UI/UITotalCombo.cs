/*
 * Updates the combo bar toward the next combo target and the icon of that target's buff.
 * UpdateCombo fills comboBg1 in proportion, with a reached target at 0.75, and hands the buff id
 * to UpdateBuffIcon, which swaps the icon only when the id changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class UITotalCombo : MonoBehaviour {
    public Image comboBg1;
    public Text lbCombo;

    public Image comboBuffIcon;
    public EffectLife effectComboBuff;

    private int _curBuffId;
    private float _curFillAmount;

    public void UpdateCombo(RacePlayerInfo racePlayerInfo) {
        int curValue = racePlayerInfo.totalCombo.GetValue() - racePlayerInfo.prevCombo;
        int nextComboTarget = racePlayerInfo.nextComboTarget;

        // Full progress maps to 0.75: 6 of 8 gives 6 / 8 * 0.75 = 0.5625.
        float fill1 = curValue * 1f / nextComboTarget * 0.75f;

        // Growth animates over 0.5 s and a drop snaps at once; DOKill first stops any fill tween
        // still running.
        if (fill1 > _curFillAmount) {
            comboBg1.DOKill();
            comboBg1.DOFillAmount(fill1, 0.5f);
        } else {
            comboBg1.DOKill();
            comboBg1.fillAmount = fill1;
        }

            _curFillAmount = fill1;

        string strCombo = string.Format("{0}/{1}", curValue, nextComboTarget);
        lbCombo.text = strCombo;

        UpdateBuffIcon(racePlayerInfo.nextComboBuffId);
    }

    private void UpdateBuffIcon(int buffId) {
        if (_curBuffId != buffId) {
            var buff = SingletonBase<ConfigDataModel>.getInstance().GetBuff(buffId);
            if (buff.icon > 0) {
                StartCoroutine(ChangeIconCoroutine(buff));
                // The burst effect is skipped on the first icon set, while _curBuffId is still 0.
                if (_curBuffId != 0) {
                    effectComboBuff.gameObject.SetActive(true);
                    effectComboBuff.PlayEffect();
                }
            }
            _curBuffId = buffId;
        }
    }

    private IEnumerator ChangeIconCoroutine(DataBuff buff) {
        yield return new WaitForSeconds(0.25f);
        // Icon 7 loads "icon_buff_07".
        var iconName = string.Format("icon_buff_{0:D2}", buff.icon);   
        uGUIPlayTool.LoadTextruePrefab(iconName, comboBuffIcon);
    }
}
