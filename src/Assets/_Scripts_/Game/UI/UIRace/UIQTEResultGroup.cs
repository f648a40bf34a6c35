/*
 * Keeps a pool of five clones of the base popup and hands them out in turn; the base itself is
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class UIQTEResultGroup : MonoBehaviour
{
    public UIQTEResult qteResultBase;
    public Image imgPerfect;
    public Image imgGood;

    private List<UIQTEResult> _qteResultList;
    private int _qteResultIndex; 

    void Awake()
    {
        _qteResultIndex = 0;
        _qteResultList = new List<UIQTEResult>();
        RectTransform rect = qteResultBase.gameObject.GetComponent<RectTransform>();

        for (int i = 0; i < 5; i++)
        {
            GameObject qteResultGo = uGUIPlayTool.CloneSingleObject
                                (qteResultBase.gameObject, this.transform);
            qteResultGo.name = "Effect_QTE_Result_" + i;
            RectTransform rectQteResult = qteResultGo.GetComponent<RectTransform>();
            // Clones are parked far to the left, at x -5000, until they are first used.
            rectQteResult.anchoredPosition3D = new Vector3(-5000, 0, 0);
            UIQTEResult qteResult = qteResultGo.GetComponent<UIQTEResult>();
            _qteResultList.Add(qteResult);
        }

        qteResultBase.gameObject.SetActive(false);
    }

    public void Show(QTEResult result, int fruitType, Vector2 pos)
    {
        UIQTEResult qteResult;
        // Round-robin: after the fifth call the index wraps to 0, so the sixth popup reuses the
        // first clone whether or not its isPlaying is still true.
        if (_qteResultIndex < _qteResultList.Count)
        {
            qteResult = _qteResultList[_qteResultIndex];
        }
        else
        {
            _qteResultIndex = 0;
            qteResult = _qteResultList[_qteResultIndex];
        }
        _qteResultIndex++;

        Image img = null;

        // Perfect and Good show their sprite. Bad shows nothing, but the index has still advanced.
        if (result == QTEResult.Perfect)
        {
            qteResult.Show(imgPerfect, img, 2, pos);
        }
        else if (result == QTEResult.Good)
        {
            qteResult.Show(imgGood, img, 1, pos);
        }
        else if (result == QTEResult.Bad)
        {
        }
    }
}
