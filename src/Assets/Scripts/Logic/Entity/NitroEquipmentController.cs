// A nitro core model worn on a rabbit's back bone (Bip001), placed by the
// core table's per-rabbit adjustments, with its jet tail effect (iArts/Effect/<effect2><grade>[_B]).
using UnityEngine;

/// <summary>
/// InitWithBase takes the core, rabbit and effect name directly and needs no race data. Init only
/// gathers them from a RacePlayerInfo and passes showTail false, so in a race the tail stays hidden
/// until ShowTail is called.
/// </summary>
public class NitroEquipmentController : MonoBehaviour
{
    public Transform tailPoint;     // where the tail effect hangs; the model itself when unset

    private GameObject tail;

    public void Init(RacePlayerInfo racePlayerInfo, PlayerController player, Transform neParent)
    {
        DataCoreBase coreBase = racePlayerInfo.nitroEquipment;
        int rabbitId = racePlayerInfo.rabbitBase.rabbitId;
        // True only for a core with animationType 1 on rabbit 11 or 14. For example, animationType
        // 1 on rabbit 12 gives false. The flag picks the effect name and is passed on.
        bool isBig = coreBase.animationType == 1 && (rabbitId == 11 || rabbitId == 14);
        InitWithBase(coreBase, racePlayerInfo.rabbitBase, racePlayerInfo.GetNitroTailEffectName(isBig), player.transform, neParent, false, isBig);
    }

    public void InitWithBase(DataCoreBase coreBase, DataRabbitBase rabbitBase, string effectName, Transform rabbitTrans, Transform neParent, bool showTail, bool isBig)
    {
        // Without neParent the model hangs on the rabbit itself. The local position, rotation and
        // scale set next are relative to whichever parent was chosen.
        transform.SetParent(neParent != null ? neParent : rabbitTrans, false);
        transform.localPosition = coreBase.GetPosAdjust(rabbitBase.rabbitId);
        transform.localRotation = coreBase.GetRotateAdjust(rabbitBase.rabbitId);
        transform.localScale = Vector3.one;
        gameObject.layer = rabbitTrans.gameObject.layer;

        // A second InitWithBase replaces the old tail instead of adding another one. The field is
        // cleared at once because Destroy only acts at the end of the frame.
        if (tail != null)
            Destroy(tail);
        tail = null;
        // A null or empty name, or a prefab that doesn't load, leaves no tail, and ShowTail and
        // HideTail then do nothing.
        Object prefab = string.IsNullOrEmpty(effectName) ? null : SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect", effectName);
        if (prefab != null)
        {
            tail = Instantiate(prefab) as GameObject;
            tail.transform.SetParent(tailPoint != null ? tailPoint : transform, false);
            tail.transform.localPosition = Vector3.zero;
            tail.transform.localRotation = Quaternion.identity;
            tail.transform.localScale = Vector3.one;
        }
        if (showTail) ShowTail(); else HideTail();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowTail()
    {
        if (tail != null)
            tail.SetActive(true);
    }

    public void HideTail()
    {
        if (tail != null)
            tail.SetActive(false);
    }
}
