/*
 * Creates, caches and hides the 3D rabbit, core and effect models shown in UI screens. Every
 * rabbit comes from LoadModel, which instantiates the configured prefab hidden, under this
 * manager's object and turned 180 degrees. Callers then pick a cache by use: one model per id for
 * global panels, popups and the guide, a growing pool allowing duplicates for list views, or no
 * cache for disposable models. The Inactive methods hide each group. GetInstance finds or creates
 * a scene object named UI3dModelManager and keeps its component.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI 3D模型管理器
/// </summary>
public class UI3dModelManager : MonoBehaviour
{
    /// <summary>
    /// Set once by GetInstance and reused after that.
    /// </summary>
    private static UI3dModelManager instance;

    //喷火模型
    GameObject rbtUpEfxModel;
    GameObject rbtUpEfxModel_h;
    PlayerControllerSimple homeBoss;

    //持续面板使用的模型Dict
    private Dictionary<int, PlayerControllerSimple> globalRabbitModelDict = new Dictionary<int, PlayerControllerSimple>();
    private Dictionary<int, NitroEquipmentController> coreModelDict = new Dictionary<int, NitroEquipmentController>();

    //复读模型池 每个界面使用的结束必须刷新
    private List<PlayerControllerSimple> repeatedRbtModelPool = new List<PlayerControllerSimple>();

    //弹窗兔子模型
    private Dictionary<int, PlayerControllerSimple> popUpRabbitModelDict = new Dictionary<int, PlayerControllerSimple>();

    //新手引导兔子模型
    private Dictionary<int, PlayerControllerSimple> guideRabbitModelDict = new Dictionary<int, PlayerControllerSimple>();


    public static UI3dModelManager GetInstance()
    {
        if (instance == null)
        {
            // GameObject.Find looks only at active objects; when nothing matches, a new object
            // with the component is created.
            GameObject obj = GameObject.Find("UI3dModelManager");

            if (obj == null)
            {
                obj = new GameObject("UI3dModelManager");
                obj.AddComponent<UI3dModelManager>();
            }

            instance = obj.GetComponent<UI3dModelManager>();
        }

        return instance;
    }

    /// <summary>
    /// 【通用界面使用】
    /// 根据兔子Id取得对应的兔子模型
    /// 界面分栏展示模型的时候在不同的界面将会复用一个兔子，避免重新加载
    /// </summary>
    /// <returns>The av only.</returns>
    /// <param name="avId">Av identifier.</param>
    public PlayerControllerSimple GetAvatarOnly(int avId)
    {
        // Hides every global model and both fire effects first, so the model returned is the only
        // global one the caller then shows.
        InactiveAllGlobalModel();

        PlayerControllerSimple rbt = GetAvatar(globalRabbitModelDict, avId);

        return rbt;
    }

    /// <summary>
    /// 根据普通道具的Id获取对应字典中的模型，只管理一个
    /// </summary>
    /// <returns>The avatar.</returns>
    /// <param name="dict">Dict.</param>
    /// <param name="avId">Av identifier.</param>
    public PlayerControllerSimple GetAvatar(Dictionary<int, PlayerControllerSimple> dict, int avId)
    {
        // Unity's != null is also false for destroyed objects, so a destroyed model gets reloaded.
        // A cached model has its rotation reset and StopNitroAct called; its visibility is left to
        // the caller.
        if (dict.ContainsKey(avId) && dict[avId] != null)
        {
            dict[avId].transform.eulerAngles = Vector3.up * 180;
            dict[avId].StopNitroAct();

            return dict[avId];
        }

        PlayerControllerSimple model = LoadModel(avId);
        // A failed load removes the id, so no null stays cached.
        if (model != null) dict[avId] = model;
        else dict.Remove(avId);
        return model;
    }

    /// <summary>
    /// 【通用界面使用】
    /// 根据一系列兔子Id得到对应的兔子列表
    /// 兔子列表有可能会出现重复显示，针对同样显示的兔子做处理
    /// </summary>
    public List<PlayerControllerSimple> GetAvatarList(List<int> avIds)
    {
        // Works on a copy of the pool in which each pooled model can be claimed once per call, so
        // repeated ids get separate instances. For example, ids [5, 5] with one pooled model for 5
        // reuse it for the first id and load a new model for the second, which then joins the
        // pool.
        List<PlayerControllerSimple> lastRbtList = new List<PlayerControllerSimple>(repeatedRbtModelPool);
        List<PlayerControllerSimple> list = new List<PlayerControllerSimple>();

        for (int i = 0; i < avIds.Count; i++)
        {
            int avId = avIds[i];

            PlayerControllerSimple rbt = GetRepeatedRbtAv(lastRbtList, avId);

            if (rbt == null)
            {
                rbt = LoadModel(avId);

                if (rbt != null)
                {
                    // New pooled models are renamed and shown; reused ones keep their current
                    // visibility.
                    rbt.name = avId + "_same";
                    rbt.gameObject.Visible(true);
                    repeatedRbtModelPool.Add(rbt);
                }
            }

            if (rbt)
            {
                rbt.ShowGuideEmotion(0);
            }

            // Null is added when loading fails, so the result stays index-aligned with avIds.
            list.Add(rbt);
        }

        return list;
    }

    /// <summary>
    /// 从兔子池子里取出对应的兔子
    /// </summary>
    /// <returns>The repeated rbt av.</returns>
    /// <param name="list">List.</param>
    /// <param name="avId">Av identifier.</param>
    private PlayerControllerSimple GetRepeatedRbtAv(List<PlayerControllerSimple> list, int avId)
    {
        for (int i = 0; i < list.Count; i++)
        {
            int id = list[i].avId;
            if (list[i] != null && id == avId)
            {
                var result = list[i];
                // Removes from the caller's working copy, not from repeatedRbtModelPool.
                list.RemoveAt(i);

                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// 【弹窗界面使用】
    /// </summary>
    public PlayerControllerSimple GetPopUpAvatarOnly(int avId)
    {
        // Uses the same GetAvatar caching with the popup dictionary, but hides nothing first.
        PlayerControllerSimple rbt = GetAvatar(popUpRabbitModelDict, avId);
        if (rbt != null) rbt.name = avId + "_pop";
        return rbt;
    }

    /// <summary>
    /// 【新手引导使用】
    /// </summary>
    public PlayerControllerSimple GetGuidePopUpAvatarOnly(int avId)
    {
        // Guide models are hidden before fetching, as in GetAvatarOnly.
        InactiveGuideModel();
        PlayerControllerSimple rbt = GetAvatar(guideRabbitModelDict, avId);
        if (rbt != null) rbt.name = avId + "_guide";
        return rbt;
    }

    /// <summary>
    /// 【一次性使用】
    /// 一次性的使用的兔子模型
    /// 比如某一个情况下才会使用的兔子模型，使用后即取消
    /// </summary>
    /// <returns>The av disposable.</returns>
    /// <param name="avId">Av identifier.</param>
    public PlayerControllerSimple GeAvDisposable(int avId)
    {
        // Not cached: the caller owns the returned model, which is null for ids missing from the
        // config.
        return LoadModel(avId);
    }

    /// <summary>
    /// 因为喷火有高低两档所以复用了
    /// </summary>
    /// <returns>The up efx model.</returns>
    /// <param name="isHigh">If set to <c>true</c> is high.</param>
    public GameObject GetUpEfxModel(bool isHigh)
    {
        GameObject efxObj = null;

        if (isHigh)
        {
            // Each tier is instantiated once on first use and then reused; these objects are not
            // parented under the manager.
            if (rbtUpEfxModel_h == null)
            {
                var prefabObj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Players/burn3d_h");
                rbtUpEfxModel_h = GameObject.Instantiate(prefabObj) as GameObject;
            }
            efxObj = rbtUpEfxModel_h;
        }
        else
        {
            if (rbtUpEfxModel == null)
            {
                var prefabObj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Players/burn3d");
                rbtUpEfxModel = GameObject.Instantiate(prefabObj) as GameObject;
            }
            efxObj = rbtUpEfxModel;
        }

        return efxObj;
    }

    /// <summary>
    /// 跳界面的时候会全部刷新
    /// </summary>
    public void InactiveRepeatedRbtAV()
    {
        // Hides the whole pool but keeps the models for later reuse.
        for (int i = 0; i < repeatedRbtModelPool.Count; i++)
        {
            repeatedRbtModelPool[i].Visible(false);
        }
    }

    /// <summary>
    /// 弹窗界面的模型隐藏管理
    /// </summary>
    public void InactivePopUpRbtAv()
    {
        InactiveByDict(popUpRabbitModelDict);
    }

    /// <summary>
    /// 全局面板-兔子模型隐藏
    /// </summary>
    public void InactiveAllGlobalModel()
    {
        InactiveByDict(globalRabbitModelDict);
        InactiveUpEfxModel();
    }

    /// <summary>
    /// 新手引导
    /// </summary>
    public void InactiveGuideModel()
    {
        InactiveByDict(guideRabbitModelDict);
    }

    public void InactiveUpEfxModel()
    {
        rbtUpEfxModel.Visible(false);
        rbtUpEfxModel_h.Visible(false);
    }


    /// <summary>
    /// 关闭字典里的模型
    /// </summary>
    /// <param name="dict">Dict.</param>
    /// <typeparam name="TKey">The 1st type parameter.</typeparam>
    /// <typeparam name="TValue">The 2nd type parameter.</typeparam>
    public void InactiveByDict<TKey, TValue>(Dictionary<TKey, TValue> dict) where TValue : Component
    {
        // TValue is constrained to Component so that each entry's gameObject can be reached and
        // hidden.
        foreach (var item in dict.Values)
        {
            item.gameObject.Visible(false);
        }
    }

    /// <summary>
    /// 加载模型
    /// </summary>
    /// <returns>The model.</returns>
    /// <param name="avId">Av identifier.</param>
    private PlayerControllerSimple LoadModel(int avId)
    {
        // Ids missing from the rabbit config give null and create no instance.
        if (!SingletonBase<ConfigDataModel>.getInstance().HasRabbitAv(avId))
        {
            return null;
        }

        string path = SingletonBase<ConfigDataModel>.getInstance().GetRabbitAv(avId).modelPath;

        var temPrefabObj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(path);

        GameObject subObj = GameObject.Instantiate(temPrefabObj) as GameObject;

        // New models start hidden, and callers decide when to show them.
        subObj.Visible(false);

        subObj.transform.SetParent(transform);
        PlayerControllerSimple rabbitMovt = subObj.GetComponent<PlayerControllerSimple>() as PlayerControllerSimple;

        rabbitMovt.Init(avId);

        rabbitMovt.transform.eulerAngles = Vector3.up * 180;

        return rabbitMovt;
    }

    public NitroEquipmentController LoadCoreModel(DataCoreBase coreBase)
    {
        NitroEquipmentController coreModel;
        // One core model per coreId, reused while its object still exists; unlike the rabbits, it
        // is not parented under the manager.
        if (coreModelDict.ContainsKey(coreBase.coreId) && coreModelDict[coreBase.coreId] != null)
        {
            coreModel = coreModelDict[coreBase.coreId];
        }
        else
        {
            var prefabObj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(coreBase.modelPath);
            GameObject subObj = GameObject.Instantiate(prefabObj) as GameObject;
            
            coreModel = subObj.GetComponent<NitroEquipmentController>();
            coreModelDict[coreBase.coreId] = coreModel;
        }

        // Made visible on every call, whether it was cached or newly created.
        coreModel.Visible(true);
        return coreModel;
    }

    //获取home页面boss模型

    public PlayerControllerSimple GetHomeBossModel()
    {
        // Unity's bool check loads the boss again if it was never made or has been destroyed.
        if (!homeBoss)
        {
            homeBoss = GeAvDisposable(1502);
            // Sets the whole hierarchy to the "Default" layer.
            BpUtil.SetLayerRecursively(homeBoss.gameObject, LayerMask.NameToLayer("Default"));
        }
        // Returned hidden on every call; the caller shows it.
        homeBoss.Visible(false);
        return homeBoss;
    }
}
