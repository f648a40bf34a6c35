/*
 * Singleton that owns up to three ObstacleGroup instances spawned from BP_OBS_POOL. obsGroup
 * serves the current section, while obsGroup1 and obsGroup2 are built ahead by coroutine.
 * UseNextObsGroup clears and despawns the current group and shifts the others forward one slot.
 * Most other calls forward to obsGroup; some check it for null and some assume it exists. It also
 * issues obstacle ids and lazily loads two shared materials whose texture offsets depend on the
 * scene resource.
 */
using UnityEngine;
using System.Security;
using PathologicalGames;

/// <summary>
/// Obstacle manager.
/// </summary>
public class ObstacleManager : SingletonBase<ObstacleManager> {	
	private ObstacleGroup obsGroup;

	//当前WP Index的下一个WP地点会用到的Obs Group。用于在第5个WP点的时候初始化下一个WP点将使用到的障碍物
	//如果用同一个Obstacle，则会发生当前WP点的障碍物变更。
	private ObstacleGroup obsGroup1;
	
	//当前WP Index的之后的WP点会用到的Obs Group1。用于在第5个WP点的时候初始化下上一个WP点将使用到的障碍物
	//如果用同一个Obstacle，则会发生当前WP点的障碍物变更。
	private ObstacleGroup obsGroup2;

	/// <summary>
	/// The _obs seq.
	/// </summary>
	private int _obsSeq = 0;

	/// <summary>
	/// 场景树脂
	/// </summary>
	private Material _daojuMat;

	/// <summary>
	/// 终点线树脂
	/// </summary>
	private Material _finishMat;

	void Awake(){
	}
	
	// Update is called once per frame
	void Update () {
		// Endless races skip the per-frame refresh; otherwise only the current group's queued
		// obstacles are checked.
		if (RaceManager.getInstance().raceInfo.raceType == RaceType.Endless) {
			return;
		}

		//每帧检查是否有需要激活的障碍物
		if (obsGroup != null) {
			obsGroup.RefreshObs();
		}

	}
	
	public string GetNextObstacleGenId(int obType, int obId) {
		// Pre-increments the counter, so the first call for type 3, id 7 returns "3_7_1", and the
		// next call for any type gets sequence 2.
		string val = string.Format ("{0}_{1}_{2}", obType, obId, (_obsSeq += 1));
		return val;
	}

	public void ActiveObs() {
		if (obsGroup != null) {
			obsGroup.ActiveObs();
		}

		// Shows key waypoints 0, 1 and 2 after activation; this does nothing when obsGroup is
		// null.
		ShowObsWithKeyWpRange (0, 3);
	}

	public void HideObs() {
		if (obsGroup != null) {
			obsGroup.CloseObs();
		}
	}

	public void ActiveObs1() {
		if (obsGroup1 != null) {
			obsGroup1.ActiveObs();
		}
	}
	
	/// <summary>
	/// 该方法在比赛开始的时候唯一调用一次。它生成一个新的ObstacleGroup用来作为obsGroup。[公用方法]
	/// </summary>
	public void InitObstacle(string levelObs, string wpName, bool isEndless, int startKeyWpIndex) {
		if (levelObs == null || levelObs.Length == 0 || !RaceScene.getInstance().haveObstacleDesign) {
			return;
		}

		//生成Obstacle Group
		Transform tGroup = PoolManager.Pools[DalsarexConstant.BP_OBS_POOL].Spawn (DalsarexConstant.PREFAB_OBS_GROUP_NAME);
		obsGroup = tGroup.GetComponent<ObstacleGroup> ();

		//初始化该Obstacle Group
		obsGroup.InitObstacle (levelObs, wpName, isEndless, startKeyWpIndex);
	}

	/// <summary>
	/// 该方法使用协程，在比赛进行过程中缓慢生成下一个WP点的障碍物。它生成一个新的ObstacleGroup用来作为obsGroup1。[公用方法]
	/// </summary>
	public void InitObstacle1(string levelObs, string wpName) {
		if (levelObs == null || levelObs.Length == 0 || !RaceScene.getInstance().haveObstacleDesign) {
			return;
		}

		//生成Obstacle Group
		Transform tGroup = PoolManager.Pools[DalsarexConstant.BP_OBS_POOL].Spawn (DalsarexConstant.PREFAB_OBS_GROUP_NAME);
		obsGroup1 = tGroup.GetComponent<ObstacleGroup> ();

		//初始化该Obstacle Group
		obsGroup1.InitObstacleCoroutine (levelObs, wpName);
	}

	/// <summary>
	/// 该方法使用协程，在比赛进行过程中缓慢生成上一个WP点的障碍物。它生成一个新的ObstacleGroup用来作为obsGroup2。[公用方法]
	/// </summary>
	public void InitObstacle2(string levelObs, string wpName) {
		if (levelObs == null || levelObs.Length == 0 || !RaceScene.getInstance().haveObstacleDesign) {
			return;
		}
		
		//生成Obstacle Group
		Transform tGroup = PoolManager.Pools[DalsarexConstant.BP_OBS_POOL].Spawn (DalsarexConstant.PREFAB_OBS_GROUP_NAME);
		obsGroup2 = tGroup.GetComponent<ObstacleGroup> ();
		
		//初始化该Obstacle Group
		obsGroup2.InitObstacleCoroutine (levelObs, wpName);
	}

	/// <summary>
	/// 生成障碍物Go。给Debug页面专用。其功能与ObstacleGroup.GenObstacleGo相同。[独立方法]
	/// </summary>
	/// <returns>The obstacle go.</returns>
	/// <param name="dataObstacle">Data obstacle.</param>
	public ObstacleModelBase GenObstacleGo(DataObstaclePrefab dataObstacle, DataObstacleTemplate dt, bool isPool=false) {
		// Needs obsGroup set by InitObstacle, and uses that group's endless setting and
		// bookkeeping.
		return obsGroup.GenObstacleGo (dataObstacle, dt, isPool);
	}

	/// <summary>
	/// 使用下一个障碍物[公用方法]
	/// </summary>
	public void UseNextObsGroup() {
		// The current group is emptied before it is despawned. obsGroup1 then becomes current and
		// is activated, which also stops a still-running build from closing it, and obsGroup2
		// moves into the next slot. With obsGroup null, nothing shifts.
		if (obsGroup != null) {
			obsGroup.RemoveObsGroup ();

			PoolManager.Pools [DalsarexConstant.BP_OBS_POOL].Despawn (obsGroup.transform);
			
			obsGroup = obsGroup1;
			if (obsGroup != null) {
				obsGroup.ActiveObs ();
			}
			
			obsGroup1 = obsGroup2;
			obsGroup2 = null;
		}
	}

	/// <summary>
	/// 显示指定索引的WP点的Obstacle。如果该点Obstacle已经被显示，则不会再被显示了。[独立方法]
	/// </summary>
	/// <param name="startIndex">Start index.</param>
	/// <param name="count">Count.</param>
	public void ShowObsWithKeyWpRange(int startIndex=0, int count=3) {
		if (obsGroup != null) {
			obsGroup.ShowObsWithKeyWpRange(startIndex, count);
		}
	}

	public void ShowObsWithKeyWp(int keyWpIndex, string wpName){
		if (obsGroup != null) {
			obsGroup.ShowObsWithKeyWp(keyWpIndex, wpName);
		}
	}

	public void HideObsWithKeyWp(int keyWpIndex, string wpName){
		if (obsGroup != null) {
			obsGroup.HideObsWithKeyWp(keyWpIndex, wpName);
		}
	}

	public bool DestoryObstacle(ObstacleModelBase modelBase, bool isDestory, float delayTime, bool isTriggerObs=false) {
		// This call and the two below need obsGroup to be set.
		return obsGroup.DestoryObstacle (modelBase, isDestory, delayTime, isTriggerObs);
	}
	
	public GameObject GetObsGoByGenerateId(string generatorId) {
		return obsGroup.GetObsGoByGenerateId (generatorId);
	}

	public ObstacleModelBase GetNearestObs(Vector3 pos) {
		return obsGroup.GetNearestObs (pos);
	}

	public Material GetObsSceneMat() {
		// Loaded once and cached; the horizontal texture offset comes from the current scene
		// resource.
		if (_daojuMat == null) {
			_daojuMat = GameAssetManager.getInstance().LoadPrefab("Obstacle/Materials/LT_obs_daoju_02", true) as Material;
			
			DataSceneRes dSceneRes = ConfigDataModel.getInstance().GetSceneRes(RaceScene.getInstance().sceneResId);
			float offset = dSceneRes.GetMatOffset();
			
			_daojuMat.SetTextureOffset("_MainTex", new Vector2(offset, 0));
		}
		return _daojuMat;
	}

	public Material GetFinishGoSceneMat() {
		if (_finishMat == null) {
			_finishMat = GameAssetManager.getInstance().LoadPrefab("Obstacle/Materials/LT_Build_Start_Point", true) as Material;
			
			DataSceneRes dSceneRes = ConfigDataModel.getInstance().GetSceneRes(RaceScene.getInstance().sceneResId);
			// The suffix picks one quarter of the texture: des (0,0), for (0,0.5), ice (0.5,0),
			// cit (0.5,0.5). Other suffixes keep the material's existing offset.
			if(dSceneRes.effectSuffix == "des"){
				_finishMat.SetTextureOffset("_MainTex", new Vector2(0, 0));
			}else if(dSceneRes.effectSuffix == "for"){
				_finishMat.SetTextureOffset("_MainTex", new Vector2(0, 0.5f));
			}else if(dSceneRes.effectSuffix == "ice"){
				_finishMat.SetTextureOffset("_MainTex", new Vector2(0.5f, 0));
			}else if(dSceneRes.effectSuffix == "cit"){
				_finishMat.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.5f));
			}
		}
	
		return _finishMat;
	}
}
