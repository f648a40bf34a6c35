/*
 * Creates the named PathologicalGames pools for a race and registers the effect, waypoint and
 * obstacle prefabs in them, each with its own preload count and cull limit. InitBPPool must run
 * before InitEffectPool, because InitEffectPool assumes BP_POOL exists, whereas InitWpPool and
 * InitObsPool create their own pools when needed. Which prefabs are registered depends on the
 * RaceInfo passed in: scene resource id, race type and treasure type. Every registration goes
 * through InitPrefabPool, which loads the prefab and quietly skips it when loading fails.
 */
using UnityEngine;


public class BPPoolManager : SingletonBase<BPPoolManager>
{

    /// <summary>
    /// 游戏时，池初始化
    /// </summary>
    public void InitBPPool()
    {
        // The pool is created only when missing, so calling this again leaves the existing pool
        // and its prefab pools in place.
        if (!PathologicalGames.PoolManager.Pools.ContainsKey(DalsarexConstant.BP_POOL))
        {
            PathologicalGames.PoolManager.Pools.Create(DalsarexConstant.BP_POOL);
        }
    }

    public void InitEffectPool(RaceInfo raceInfo)
    {
        this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/EffectCollectCoins", 6, 15);
        this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_obj_nitrogen_hit", 5, 15);
        this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_prop_shield_instance", 1, 0);
        this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_prop_hp_bottle", 1, 0);
        this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_obj_point_hit", 5, 15);
        this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/EffectBomb", 3, 15);

        this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_ciqiu_0", 3, 15);
        this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_ciqiu_1", 3, 15);
        this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_ciqiu_2", 3, 15);
        this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_ciqiu_3", 3, 15);
        
        
        this.InitPrefabPool(DalsarexConstant.BP_POOL, "Obstacle/NitroSprite_1", 10, 25);

        this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/EffectCollectBattery",6,15);

        // The same scene ids, 130 and 131, also decide which extra sounds AudioManager caches.
        if (raceInfo.sceneResId == 130 || raceInfo.sceneResId == 131)
        {
            this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_char_steam", 3, 15);
            this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_char_spark", 3, 15);
            this.InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_chengshi_rukou", 1, 15);
        }

            // Matches the condition under which InitWpPool registers the checkpoint prefab, so the
            // checkpoint hit effect exists whenever checkpoints do.
            if(raceInfo.raceType == RaceType.Endless || raceInfo.treasureType == TreasureSpaceType.Box)
            {
                this.InitPrefabPool(DalsarexConstant.BP_POOL, DalsarexConstant.PREFAB_EFFECT_CHECK_POINT_HIT, 1, 15);
            }
    }

    public void InitWpPool(RaceInfo raceInfo)
    {
        if (!PathologicalGames.PoolManager.Pools.ContainsKey(DalsarexConstant.BP_WP_POOL))
        {
            PathologicalGames.PoolManager.Pools.Create(DalsarexConstant.BP_WP_POOL);
        }

        this.InitPrefabPool(DalsarexConstant.BP_WP_POOL, DalsarexConstant.PREFAB_WAYPOINTS_PARENT, 5, 8);
        this.InitPrefabPool(DalsarexConstant.BP_WP_POOL, DalsarexConstant.PREFAB_WAYPOINT, 1, 0);
        this.InitPrefabPool(DalsarexConstant.BP_WP_POOL, DalsarexConstant.PREFAB_WAYPOINT_EVENT, 1, 0);

        if (raceInfo.raceType == RaceType.Endless || raceInfo.treasureType == TreasureSpaceType.Box)
        {
            this.InitPrefabPool(DalsarexConstant.BP_WP_POOL, DalsarexConstant.PREFAB_CHECK_POINT, 1, 2);
        }

        this.InitPrefabPool(DalsarexConstant.BP_WP_POOL, DalsarexConstant.PREFAB_TRAFFIC_SIGNS, 2, 5);
    }

    public void InitObsPool(RaceInfo raceInfo)
    {
        if (!PathologicalGames.PoolManager.Pools.ContainsKey(DalsarexConstant.BP_OBS_POOL))
        {
            PathologicalGames.PoolManager.Pools.Create(DalsarexConstant.BP_OBS_POOL);
        }

        // Endless races preload 5 obstacle groups and cull above 8; other races keep a single one.
        if (raceInfo.raceType == RaceType.Endless)
        {
            this.InitPrefabPool(DalsarexConstant.BP_OBS_POOL, DalsarexConstant.PREFAB_OBS_GROUP, 5, 8);
        }
        else
        {
            this.InitPrefabPool(DalsarexConstant.BP_OBS_POOL, DalsarexConstant.PREFAB_OBS_GROUP, 1, 1);
        }
    }

    /// <summary>
    /// preloadAmount instances are created up front; a maxAmount above 0 turns on culling of
    /// despawned instances above that count after 5 seconds, and 0 keeps all of them. For example,
    /// (1, 0) preloads one instance and never culls.
    /// </summary>
    public void InitPrefabPool(string poolName, string prefabName, int preloadAmount, int maxAmount)
    {
        GameObject prefab = GameAssetManager.getInstance().LoadPrefab(prefabName, true) as GameObject;

        // When the prefab cannot be loaded, nothing is registered and no error is raised.
        if(prefab == null)
        {
            return;
        }

        PathologicalGames.PrefabPool prefabPool = new PathologicalGames.PrefabPool(prefab.transform);
        prefabPool.preloadAmount = preloadAmount;

        if (maxAmount > 0)
        {
            prefabPool.cullDespawned = true;
            prefabPool.cullAbove = maxAmount;
            prefabPool.cullDelay = 5;
        }

        PathologicalGames.PoolManager.Pools[poolName].CreatePrefabPool(prefabPool);
    }
}
