using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


/// <summary>
/// Moves a character back and forth between two points. SetWalkPoint places it on the first point,
/// and RandomWalk picks either a two-second idle or a turn and walk toward the other point. Walking
/// happens in FixedUpdate, but only after the DOTween look-at completes. Either arrival or the 3 to
/// 9 second Opposite timer starts a new choice. tmpCor holds the pending coroutine so it can be
/// cancelled before a new one starts.
/// </summary>
public class PlayerAnimationController : MonoBehaviour
{

    public Animator animator;
    public List<GameObject> efxList = new List<GameObject>();
    [SerializeField]
    private float speed = 0.7f;

    private Transform walkPoint;
    private Transform walkPoint2;

    private Transform targetPoint;

    [SerializeField]
    private bool walkTrigger;

    private enum qlbWalkType
    {
        Trance,
        GoTo,
        Count
    }

    Coroutine tmpCor;

    public void ShowEFX(int index)
    {
        // Hides every effect first, so an index outside the list leaves all effects hidden. This
        // also cancels the pending walk coroutine.
        RestEFX();
        if (ExtensionFunction.ContianIndex<GameObject>(efxList, index))
        {
            ExtensionFunction.Visible(efxList[index], true);
        }
    }

    public void RestEFX()
    {
        StopTmpCoroutine();
        foreach (var efx in efxList)
        {
            ExtensionFunction.Visible(efx, false);
        }
    }

    public void RestAni()
    {
        animator.SetInteger("AniState", 0);
    }

    public void SetAniState(int i)
    {
        animator.SetInteger("AniState", i);
    }

    public void StopWalk()
    {
        StopTmpCoroutine();
        // Killing the tweens drops a pending look-at, so its OnComplete can't turn walking back
        // on.
        transform.DOKill();
        walkTrigger = false;
        SetAniState(1);
    }

    public void SetWalkPoint(Transform point, Transform point2)
    {
        walkPoint = point;
        walkPoint2 = point2;
        transform.position = walkPoint.position;
    }

    public void RandomWalk()
    {
        StopTmpCoroutine();
        transform.DOKill();
        // Integer Random.Range excludes its maximum, so this yields only Trance or GoTo.
        qlbWalkType type = (qlbWalkType)Random.Range((int)qlbWalkType.Trance, (int)qlbWalkType.Count);
        walkTrigger = false;
        switch (type)
        {
            case qlbWalkType.Trance:
                tmpCor = StartCoroutine(Trance());
                break;
            case qlbWalkType.GoTo:
                WalkTo();
                tmpCor = StartCoroutine(Opposite());
                break;
        }
    }



    private void WalkTo()
    {
        // On the first call targetPoint is null, so walkPoint is chosen. After that each call
        // alternates between the two points.
        targetPoint = targetPoint == walkPoint ? walkPoint2 : walkPoint;
        transform.DOLookAt(targetPoint.position, 0.8f, AxisConstraint.Y).SetEase(Ease.OutCubic).OnComplete(() =>
         {
             walkTrigger = true;
             SetAniState(3);
         });
    }

    //原地恍惚模式
    private IEnumerator Trance()
    {
        SetAniState(0);
        yield return new WaitForSeconds(2);
        RandomWalk();
    }

    //明确目标行走模式
    private IEnumerator Opposite()
    {
        // Integer range, so the wait is 3 to 9 seconds. The walk is cut short if it lasts longer.
        yield return new WaitForSeconds(Random.Range(3, 10));
        RandomWalk();
    }

    private void StopTmpCoroutine()
    {
        if (tmpCor != null)
        {
            StopCoroutine(tmpCor);
        }
    }

    private void FixedUpdate()
    {
        if (walkTrigger)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPoint.position, speed * Time.fixedDeltaTime);
            // Arrival counts within 1 unit. RandomWalk then stops the running Opposite timer
            // before choosing again.
            if (Vector3.Distance(transform.position, targetPoint.position) <= 1.0f)
            {
                walkTrigger = false;
                RandomWalk();
            }
        }
    }


}
