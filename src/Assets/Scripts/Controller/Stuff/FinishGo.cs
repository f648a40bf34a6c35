/*
 * Drives the finish gate's visuals. At Start it loads either the default firework or the festival
 * firework chosen by GameManager.festivalId, parents it at the gate's origin, prewarms it and
 * hides the finish-line animator. ActiveFinishLine checks every three seconds until the local
 * player is racing, then shows the line two seconds later. FinishEffect plays the fireworks and
 * the "zhongdianEND" animation, and it relies on Start having created _fireworkGo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PathologicalGames;

public class FinishGo : MonoBehaviour
{
    public Renderer finishRenderer1;
    public Renderer finishRenderer2;

    public Animator finishLineAnimator;

    private GameObject _fireworkGo;

    public FinishGo()
    {
    }
    
    // Use this for initialization
    void Start()
    {
        if (GameManager.festivalId == 0)
        {
            // A festivalId of 0 selects the default firework prefab.
            Object feworkObj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_finish_firework", true);
            _fireworkGo = Instantiate(feworkObj) as GameObject;
            _fireworkGo.transform.parent = transform;
            _fireworkGo.transform.localPosition = Vector3.zero;
            _fireworkGo.transform.localScale = Vector3.one;
            _fireworkGo.transform.localRotation = Quaternion.identity;
        }
        else
        {
            // The festival id is appended to the path; for example, festivalId 2 loads
            // "Effect_finish_festival_2".
            Object feworkObj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_finish_festival_" + GameManager.festivalId, true);
            _fireworkGo = Instantiate(feworkObj) as GameObject;
            _fireworkGo.transform.parent = transform;
            _fireworkGo.transform.localPosition = Vector3.zero;
            _fireworkGo.transform.localScale = Vector3.one;
            _fireworkGo.transform.localRotation = Quaternion.identity;
        }

        // Prewarms the firework through SendMessage, which needs a PrewarmEffect receiver on the
        // instance.
        _fireworkGo.SendMessage("PrewarmEffect");

        finishLineAnimator.gameObject.SetActive(false);

        SingletonBase<ObstacleManager>.getInstance().GetFinishGoSceneMat();
    }

    public void ActiveFinishLine()
    {
        StartCoroutine(DoActiveFinishLine());
    }

    private IEnumerator DoActiveFinishLine()
    {
        // Checks every three seconds and stops after the first time the local player is racing.
        while (true)
        {
            yield return new WaitForSeconds(3f);

            RacePlayerInfo selfPlayer = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;

            if (selfPlayer.IsRacing())
            {
                yield return new WaitForSeconds(2f);
                finishLineAnimator.gameObject.SetActive(true);
                break;
            }
        }
    }

    public void FinishEffect()
    {
        // _fireworkGo is created in Start, so calling this before Start has run would fail.
        _fireworkGo.SetActive(true);
        _fireworkGo.SendMessage("PlayEffect");
        finishLineAnimator.Play("zhongdianEND");
    }
}
