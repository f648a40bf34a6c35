/*
 * Holds scene references for the 3D home screen: spawn points, lighting, sky, effects and a guide
 * camera. It shows or hides the home and sets the mail animation from the unread mail count. It
 * also lazily creates the win and lose effects for gvg stages, then caches them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Home3D : MonoBehaviour {

    public Transform homeRabbitPos;
    public Transform leftRabbitPos;
    public Transform[] gvgRabbitPos;
    public Animation mailAnimation;
    public EffectLife effectThunder;
    public MeshRenderer homeSky;
    public GameObject lightDay;
    public GameObject lightNight;
    public GameObject effectFirework;
    public GameObject gvgWinEfx;
    public GameObject gvgLoseEfx;
    public Camera guide3dCmr;

    public Transform boosFlyStartPoint;
    public Transform boosFlyStayPoint;
    public Transform[] bossFlyPathPointArr;

    private void Awake()
    { 
        // The firework effect starts hidden whenever the home loads.
        effectFirework.SetActive(false);
    }

    public void ShowSelf()
    {
        // The guide camera is visible only while the rookie guide is running.
        guide3dCmr.Visible(RookieGuideManager.Instance.IsInGuideState);
        gameObject.SetActive(true);
        // Any unread mail plays the full mailbox idle, otherwise the empty one.
        if ( GameManager._Player.GetNoReadMail() > 0)
        {
            mailAnimation.Play("idle_full");
        }
        else
        {
            mailAnimation.Play("idle_empty");
        }
    }
    public void HideSelf()
    {
        gameObject.SetActive(false);
    }

    public void PlayEffectThunder()
    {
        effectThunder.PlayEffect();
    }
    public void RestGvgStageEfx()
    {
        gvgWinEfx.Visible(false);
        gvgLoseEfx.Visible(false);
    }
    /// <summary>
    /// Loads the win or lose effect prefab the first time it is needed, under the parent of the gvg
    /// spawn point at index, and hides it. Later calls return that same cached object, so index
    /// only matters on the first load of each effect. The caller is left to show it.
    /// </summary>
    public  GameObject GetGvgStageEfx(int index ,bool win)
    {
        if (win)
        {
            
          
            if (!gvgWinEfx)
            {
                gvgWinEfx = uGUIPlayTool.LoadPrefab("iArts/Effect", "Effect_jueseshengli", gvgRabbitPos[index].parent);
                gvgWinEfx.Visible(false);
            }

            return gvgWinEfx;
           
        }
        else
        {
            if (!gvgLoseEfx)
            {
                gvgLoseEfx = uGUIPlayTool.LoadPrefab("iArts/Effect", "Effect_jueseshibai", gvgRabbitPos[index].parent);
                gvgLoseEfx.Visible(false);
            }
            
            return gvgLoseEfx;
           
        }
    }
}
