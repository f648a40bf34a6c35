/*
 * While CatchGo(true) is in effect, copies this object's world position onto Target every frame,
 * so Target follows this object.
 */
using UnityEngine;

public class CatchGameObject : MonoBehaviour {

    public Transform Target; //获取该目标transform 的 position信息。
    Transform mTrans;
    bool valid;
    void Awake()
    {
        mTrans = transform;
    }

    public void CatchGo(bool b)
    {
        valid = b;
    }

    void Update()
    {
        if (valid && Target && mTrans)
        {
            Target.position = mTrans.position;
        }
    }

}
