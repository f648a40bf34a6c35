/*
 * Keeps one cached rabbit model per avatar id, loaded on demand through UI3dModelManager, and
 * tracks which model is current. The action, visibility and nitro calls all act on that current
 * model and do nothing while none has been made current. Loading a rabbit hides the other cached
 * rabbits by default, and the burn model hides them the same way, so one model shows at a time.
 * The singleton is created on first access to Instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主界面的兔子模型：加载（经UI3dModelManager）、当前兔子、动作与氮气展示
/// </summary>
public class ModelObjectController
{
    private static ModelObjectController instance;

    /// <summary>
    /// Cache keyed by avatar id. An entry whose Unity object has been destroyed compares equal to
    /// null, so LoadRabbitAvModel reloads it instead of returning a dead model.
    /// </summary>
    private Dictionary<int, PlayerControllerSimple> rabbitModelDict = new Dictionary<int, PlayerControllerSimple>();
    /// <summary>
    /// Target of the Trigger, Nitro, Enable and Disable calls. It stays null until a model is
    /// loaded with isCurrent, and it is not cleared when HideAllExcept hides it.
    /// </summary>
    private PlayerControllerSimple current;

    public static ModelObjectController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ModelObjectController();
            }
            return instance;
        }
    }

    /// <summary>
    /// 取得兔子模型，每个形象只加载一次
    /// </summary>
    /// <param name="avId">形象id</param>
    /// <param name="isCurrent">成为当前兔子（主界面的兔子）</param>
    /// <param name="hideOthers">隐藏其它兔子</param>
    public PlayerControllerSimple LoadRabbitAvModel(int avId, bool isCurrent = true, bool hideOthers = true)
    {
        PlayerControllerSimple model;
        // A missing or destroyed entry is reloaded. A failed load returns null without changing
        // the cache, the visibility of other models or current.
        if (!rabbitModelDict.TryGetValue(avId, out model) || model == null)
        {
            model = UI3dModelManager.GetInstance().GeAvDisposable(avId);
            if (model == null)
            {
                return null;
            }
            rabbitModelDict[avId] = model;
        }

        if (hideOthers)
        {
            HideAllExcept(model.gameObject);
        }
        model.gameObject.SetActive(true);

        if (isCurrent)
        {
            current = model;
        }
        return model;
    }

    /// <summary>
    /// 兔子升级时的喷火模型（高低两档），代替兔子显示
    /// </summary>
    public Transform LoadRabbitBurnModel(bool isHigh)
    {
        GameObject burn = UI3dModelManager.GetInstance().GetUpEfxModel(isHigh);
        // The burn model is not in the cache, so every cached rabbit is hidden, current included;
        // EnableCurrent shows current again.
        HideAllExcept(burn);
        burn.SetActive(true);
        return burn.transform;
    }

    public PlayerControllerSimple GetCurrent()
    {
        return current;
    }

    public void EnableCurrent()
    {
        if (current != null)
        {
            current.gameObject.SetActive(true);
        }
    }

    public void DisableCurrent()
    {
        if (current != null)
        {
            current.gameObject.SetActive(false);
        }
    }

    public Vector3 GetModelPos()
    {
        return current != null ? current.transform.position : Vector3.zero;
    }

    // Clicking the rabbit: one of its random actions and a random face.
    public void TriggerRandomAction()
    {
        if (current == null)
        {
            return;
        }
        // The int overload of Random.Range excludes its upper bound, so the action index is 1, 2
        // or 3.
        current.PlayRandomAction(Random.Range(1, 4));
        current.ShowRandomEmotion();
    }

    // A new avatar worn or bought.
    public void TriggerBuyAvAction()
    {
        if (current != null)
        {
            current.PlayAvUpdateAction();
        }
    }

    // A rabbit unlocked.
    public void TriggerUnlockAction()
    {
        if (current != null)
        {
            current.PlayUpgrageAction();
        }
    }

    /// <summary>
    /// 当前兔子开始或停止氮气展示；coreId为0时用身上的核心
    /// </summary>
    public void StartCurNitro(bool isStart, int coreId = 0)
    {
        if (current == null)
        {
            return;
        }
        if (isStart)
        {
            // A coreId of 0 is passed on unchanged; StartNitroAct chooses the core in that case.
            current.StartNitroAct(coreId);
        }
        else
        {
            current.StopNitroAct();
        }
    }

    // Shows the current rabbit's nitro with this core.
    public void SetCurNitro(int coreId)
    {
        if (current != null)
        {
            current.StartNitroAct(coreId);
        }
    }

    private void HideAllExcept(GameObject keep)
    {
        foreach (PlayerControllerSimple model in rabbitModelDict.Values)
        {
            // Destroyed entries are skipped. Comparing GameObjects keeps the requested model
            // visible; a model outside the cache, such as the burn model, hides all cached
            // rabbits.
            if (model != null && model.gameObject != keep)
            {
                model.gameObject.SetActive(false);
            }
        }
    }
}
