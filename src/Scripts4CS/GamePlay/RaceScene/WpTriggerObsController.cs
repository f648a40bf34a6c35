/*
 * Prepares and spawns waypoint-triggered obstacles. PreloadTriggerInfo is called for each trigger
 * to record how many instances of each prefab one trigger can need, and whether missiles or
 * barrels appear. InitTriggerObsPool then builds pools in BP_POOL, either a fixed set for endless
 * mode or one sized from those records. GenObstacle creates each configured obstacle of a trigger
 * at a waypoint ahead of the player, lifts it by its configured height, and starts it along the
 * spline when it has one. removeTriggerObs returns an instance to the same pool.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

public class WpTriggerController : SingletonBase<WpTriggerController>
{
    /// <summary>
    /// For each prefab name, the largest number of that prefab found in any single trigger so far.
    /// </summary>
    Dictionary<string, int> _prefabDict = new Dictionary<string, int>();
    bool _hasMissile;
    bool _hasBarrel;

    public void PreloadTriggerInfo(TriggerInfo triggerInfo)
    {
        // Counts are kept per call, so prefab names repeated within one trigger add up. For
        // example, [A, A, B] records A:2 and B:1, and a later trigger with [A] leaves A at 2.
        Dictionary<string, int> dict = new Dictionary<string, int>();
        for (int i = 0; i < triggerInfo.obstacleTypeArr.Length; i++)
        {
            int obsType = triggerInfo.obstacleTypeArr[i];
            int obsId = triggerInfo.obstacleIdArr[i];
            DataObstaclePrefab dop = ConfigDataModel.getInstance().GetObstacleEle(obsType, obsId);
            if (dop == null)
            {
                continue;
            }

            if (dict.ContainsKey(dop.prefabName))
            {
                dict[dop.prefabName] += 1;
            }
            else
            {
                dict.Add(dop.prefabName, 1);
            }
            if (_prefabDict.ContainsKey(dop.prefabName))
            {
                if (dict[dop.prefabName] > _prefabDict[dop.prefabName])
                {
                    _prefabDict[dop.prefabName] = dict[dop.prefabName];
                }
            }
            else
            {
                _prefabDict.Add(dop.prefabName, dict[dop.prefabName]);
            }

            // The flags are set by substring, so any prefab whose name contains Missile or Barrel
            // turns on preloading of the matching hit effect.
            if (dop.prefabName.IndexOf("Missile") != -1)
            {
                _hasMissile = true;
            }
            if (dop.prefabName.IndexOf("Barrel") != -1)
            {
                _hasBarrel = true;
            }
        }
    }
    
    public void InitTriggerObsPool(bool isEndless)
    {
        if (!PoolManager.Pools.ContainsKey(DalsarexConstant.BP_POOL))
        {
            PoolManager.Pools.Create(DalsarexConstant.BP_POOL);
        }
        if (isEndless)
        {
            InitPrefabPool("Obstacle/Missile", 10, 30);
            InitPrefabPool("Obstacle/Missile_01", 5, 30);
            InitPrefabPool("Obstacle/Barrel", 10, 30);
            InitPrefabPool("Obstacle/Barrel_01", 5, 30);
            InitPrefabPool("iArts/Effect/EffectObstacle04", 2, 10);
            InitPrefabPool("iArts/Effect/Effect_obj_missile_touch", 2, 10);
        }
        else
        {
            foreach (var kvp in _prefabDict)
            {
                // Preloads twice the recorded peak, so a peak of 2 preloads 4, with culling above
                // 30.
                InitPrefabPool("Obstacle/" + kvp.Key, kvp.Value * 2, 30);
            }
            if (_hasBarrel)
            {
                InitPrefabPool("iArts/Effect/EffectObstacle04", 2, 10);
            }
            if (_hasMissile)
            {
                InitPrefabPool("iArts/Effect/Effect_obj_missile_touch", 2, 10);
            }
        }
        
    }

    void InitPrefabPool(string effectName, int preloadAmount, int maxAmount)
    {
        GameObject prefab = GameAssetManager.getInstance().LoadPrefab(effectName) as GameObject;
        PrefabPool prefabPool = new PrefabPool(prefab.transform);
        prefabPool.preloadAmount = preloadAmount;
        // Culling is set only for a positive cap. Every call here passes one, so despawned
        // instances above the cap are culled after a 5-unit delay.
        if (maxAmount > 0)
        {
            prefabPool.cullDespawned = true;
            prefabPool.cullAbove = maxAmount;
            prefabPool.cullDelay = 5;
        }
        PoolManager.Pools[DalsarexConstant.BP_POOL].CreatePrefabPool(prefabPool);
    }

    public void GenObstacle(int currentWaypointIndex, int currentKeyWaypointIndex, TriggerInfo triggerInfo)
    {
        for (int i = 0; i < triggerInfo.obstacleTypeArr.Length; i++)
        {
            int obsType = triggerInfo.obstacleTypeArr[i];
            int obsId = triggerInfo.obstacleIdArr[i];

            DataObstaclePrefab dop = ConfigDataModel.getInstance().GetObstacleEle(obsType, obsId);
            if (dop == null)
            {
                continue;
            }

            ObstacleModelBase _instanceObstacle = ObstacleManager.getInstance().GenObstacleGo(dop, null, true);

            //get instantiate transform
            Transform instantiateTransform;
            //if instantiateTransform is child of a container transform, we use the parent node
            if (_instanceObstacle.isChildGo)
            {
                instantiateTransform = _instanceObstacle.transform.parent;
            }
            else
            {
                instantiateTransform = _instanceObstacle.transform;
            }

            if (dop.bornDelayTime > 0)
            {
                // With a birth delay, the obstacle stays hidden for that time, and the same delay
                // is passed to the spline start below.
                _instanceObstacle.HideSelf(dop.bornDelayTime);
            }
            //work out born waypoint transform and position
            int currentKeyIndex = currentKeyWaypointIndex;
            // The spawn waypoint is the current key waypoint plus the obstacle's configured
            // offset, passed through the player's ConvertKeyIndex.
            int bornKeyWpIndex = RaceScene.getInstance().GetYourPlayerController().ConvertKeyIndex(currentKeyIndex + dop.bornKeyWpDiff);
            Transform bornWpTrans = RaceScene.getInstance().GetYourPlayerController().GetWaypointTransformWithIndex(bornKeyWpIndex);
            instantiateTransform.position = bornWpTrans.position;

            if (obsType == 8)
            {
                // Type 8 obstacles sit an extra 0.5 above their configured height.
                instantiateTransform.position += (dop.bornHeight + 0.5f) * Vector3.up;
            }
            else
            {
                instantiateTransform.position += dop.bornHeight * Vector3.up;
            }

            SplineInputSimple spSi = instantiateTransform.GetComponent<SplineInputSimple>();
            if (spSi != null)
            {
                //set moving pass waypoint name
                spSi.SetWaypointsName(RaceScene.getInstance().waypointParent, false, bornKeyWpIndex, true, true);

                if (obsType == 10) //wall mario start move on the same height
                {
                    // The height argument is 0 here, even though the start position above was
                    // raised by bornHeight.
                    spSi.StartRun(dop.bornDelayTime, dop.moveSpeed, 0);
                }
                else
                {
                    spSi.StartRun(dop.bornDelayTime, dop.moveSpeed, dop.bornHeight);
                }
            }
        }
    }

    public void removeTriggerObs(Transform t)
    {
        // The transform must come from BP_POOL, where GenObstacle's obstacles are expected to
        // live.
        PoolManager.Pools[DalsarexConstant.BP_POOL].Despawn(t);
    }
}
