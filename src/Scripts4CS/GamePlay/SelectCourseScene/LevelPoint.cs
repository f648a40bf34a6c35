/*
 * Shows a level marker on the course map. It is gray and not clickable while the level is locked
 * or was just unlocked. Once open, it shows stars lit up to NowStar and a special marker when Eva
 * is 4. The marker tweens up and down from the height recorded in Awake, and the friend icon
 * position sits just to its right.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LevelPoint : MonoBehaviour
{
    public LevelPointType levelPointType = LevelPointType.Normal;

    public List<LevelPoint> bridgePointList = new List<LevelPoint>();

    public Transform[] starTrans;
    public Transform evaSTrans;

    BoxCollider _collider;
    /// <summary>
    /// The resting height of the Eva marker, used as the base for the up and down tweens.
    /// </summary>
    float _evaOldY;

    void Awake()
    {
        if (_collider == null)
        {
            // The collider is also fetched in InitWithLevelInfo, so it is available whichever of
            // the two runs first.
            _collider = GetComponent<BoxCollider>();
        }
        if (evaSTrans != null)
        {
            _evaOldY = evaSTrans.position.y;
        }
    }

    public void InitWithLevelInfo(LevelInfo levelInfo, Material grayMat, Material normalMat)
    {
        if (_collider == null)
        {
            _collider = GetComponent<BoxCollider>();
        }
        UpdateLevelPoint(levelInfo, grayMat, normalMat);
    }

    public void UpdateLevelPoint(LevelInfo levelInfo, Material grayMat, Material normalMat)
    {
        // A level that was just unlocked is still drawn locked, so the unlock can be revealed
        // separately.
        if (levelInfo.IsUnLocked && !levelInfo.isJustUnlock)
        {
            _collider.enabled = true;

            if (levelInfo.Eva == 4)
            {
                evaSTrans.gameObject.SetActive(true);
            }
            else
            {
                evaSTrans.gameObject.SetActive(false);
            }

            for (int i = 0; i < starTrans.Length; i++)
            {
                // With zero stars every star is hidden. Otherwise every star is shown and star i
                // is lit when i + 1 ≤ NowStar, so 2 of 3 stars gives two lit stars and one gray.
                if (levelInfo.NowStar == 0)
                {
                    starTrans[i].gameObject.SetActive(false);
                }
                else
                {
                    starTrans[i].gameObject.SetActive(true);

                    if (i + 1 <= levelInfo.NowStar)
                    {
                        starTrans[i].renderer.material = normalMat;
                    }
                    else
                    {
                        starTrans[i].renderer.material = grayMat;                        
                    }
                }
            }
            renderer.material = normalMat;

        }
        else
        {
            renderer.material = grayMat;
            _collider.enabled = false;
            // The Eva marker is dereferenced here and in the branch above without the null check
            // used in Awake.
            evaSTrans.gameObject.SetActive(false);
            for (int i = 0; i < starTrans.Length; i++)
            {
                starTrans[i].gameObject.SetActive(false);
            }
        }
    }

    public void AddBridgePoint(LevelPoint lp)
    {
        bridgePointList.Add(lp);
    }

    public void MoveEvaUp(float delayTime)
    {
        // Only a visible marker is animated, and it rises 0.5 above its resting height in 0.3 s
        // after the given delay.
        if (evaSTrans.gameObject.activeSelf)
        {
            evaSTrans.DOMoveY(_evaOldY + 0.5f, 0.3f).SetDelay(delayTime).SetEase(Ease.OutBack);
        }
    }

    public void MoveEvaDown(float delayTime)
    {
        if (evaSTrans.gameObject.activeSelf)
        {
            evaSTrans.DOMoveY(_evaOldY, 0.3f).SetDelay(delayTime).SetEase(Ease.OutBack);
        }
    }

	public void ResetEvaDown() {
		if (evaSTrans.gameObject.activeSelf)
		{
			// Running tweens are killed first so they cannot move the marker again after it snaps
			// back to rest.
			evaSTrans.DOKill();
			Vector3 newPos = evaSTrans.position;
			newPos.y = _evaOldY;
			evaSTrans.position = newPos;
		}
	}

    public Vector3 GetFriendIconPos()
    {
        // Offset a quarter unit along world right from the point.
        return transform.position + Vector3.right * 0.25f;
    }
}
