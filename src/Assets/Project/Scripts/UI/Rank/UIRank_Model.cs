/*
 * Holds a rank model's GameObject with its 2D slot, label and z setting, and caches the model's
 * "head" child. Setting RankModel looks that child up; HeadPoint retries the lookup while it is
 * missing and returns Vector3.zero when there is none.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class UIRank_Model
{
    private GameObject rankModel;
    public Transform slot2d;

    public GameObject textGo;
    public Text text;

    public float zAxisSettle;

    private Transform headTrans;

    public GameObject RankModel
    {
        get { return rankModel; }
        set
        {
            rankModel = value;
            if(rankModel)
            {
                headTrans = rankModel.transform.FindChild("head");
            }
        }
    }

    public Vector3 HeadPoint
    {
        get
        {
            if (headTrans == null)
            {
                headTrans = rankModel.transform.FindChild("head");
            }

            if(headTrans == null)
            {
                return Vector3.zero;
            }
            return headTrans.position;
        }
    }

    public bool ActiveSelf
    {
        // False when no model is assigned or the model is inactive.
        get { return rankModel && rankModel.activeSelf; }
    }
}
