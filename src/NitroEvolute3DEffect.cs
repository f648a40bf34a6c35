/*
 * Shows the evolve effect for one core: a cached or newly loaded model under modelHangTrans, an
 * effect with an animator trigger, and star indicators where the last star appears two seconds
 * after the rest. OnDisable hides all six stars and resets their rotation.
 */
using UnityEngine;
using System.Collections;

public class NitroEvolute3DEffect : MonoBehaviour
{
    public Transform modelHangTrans;
    public Animator modelEffectAni;
    public EffectLife modelEffect;
    public GameObject starGo;

    public Animator[] starAniList = new Animator[6];

    public void Play(int coreId)
    {
        string curCoreName = string.Format("ne_{0}_ui", coreId);
        Transform curCoreTrans = null;
        for (int i = 0; i < modelHangTrans.childCount; ++i)
        {
            Transform childTrans = modelHangTrans.GetChild(i);
            // Children named with an ne prefix are core models; all but the requested one are
            // hidden, and every child name needs at least two characters for Substring.
            if (childTrans.name.Substring(0, 2) == "ne")
            {
                if (childTrans.name == curCoreName)
                {
                    curCoreTrans = childTrans;
                }
                else
                {
                    childTrans.gameObject.SetActive(false);
                }
            }
        }

        NitroCoreInfo coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(coreId);

        if (curCoreTrans == null)
        {
            string prefabPath = coreInfo.BaseInfo.modelPath;
            var prefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(prefabPath + "_ui", true);
            GameObject ne_go = Instantiate(prefab) as GameObject;
            curCoreTrans = ne_go.transform;
            curCoreTrans.SetParent(modelHangTrans);
            curCoreTrans.localPosition = Vector3.zero;

            curCoreTrans.localEulerAngles = coreInfo.BaseInfo.coreEvoRocate;
            curCoreTrans.localScale = coreInfo.BaseInfo.coreEvoScale;
            // Renamed to the searched name so the next Play for this core finds and reuses it
            // instead of loading again.
            curCoreTrans.transform.name = curCoreName;

            LayerUtil.changeLayer(ne_go, "DynamicCamGo");
        }

        curCoreTrans.gameObject.SetActive(true);
        modelEffect.PlayEffect();
        modelEffectAni.SetTrigger("Play");

        // With NowStar 3, stars 0 and 1 appear at once and star 2 after the delay; NowStar must
        // lie between 1 and 6 for the six-slot array.
        for (int i = 0; i < coreInfo.NowStar - 1; ++i)
        {
            starAniList[i].gameObject.SetActive(true);
        }
        StartCoroutine(DelayStarEffect(coreInfo.NowStar-1));
    }

    IEnumerator DelayStarEffect(int index)
    {
        yield return new WaitForSeconds(2);
        starAniList[index].gameObject.SetActive(true);
        starAniList[index].transform.GetChild(0).SendMessage("PlayEffect");
    }

    void OnDisable()
    {
        for (int i = 0; i < 6; i++)
        {
            starAniList[i].gameObject.SetActive(false);
            starAniList[i].transform.localEulerAngles = Vector3.zero;
        }
    }

}
