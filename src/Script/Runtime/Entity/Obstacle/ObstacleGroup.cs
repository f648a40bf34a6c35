/*
 * Builds and tracks one set of obstacles for a waypoint section, read from an XML design file.
 * DoReadObsFile fills _obstacleList, and DoGenObsGo then walks that list by _genIndex. For each
 * entry it creates the object through GenObstacleGo, which records it in _obstacleGoDict by
 * generated id and in _obsDict by its keyWpIndex. InitObstacle builds everything at once.
 * InitObstacleCoroutine spreads the work over frames and deactivates the group at the end unless
 * ActiveObs was called meanwhile. Later calls show or hide obstacles per key waypoint or remove
 * them through DestoryObstacle, and RefreshObs reactivates obstacles queued in
 * _unactiveObstacleList once their refresh time passes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using PathologicalGames;

public class ObstacleGroup : MonoBehaviour {
	/// <summary>
	/// Scratch list reused by RefreshObs so that entries are removed from the queue after its scan
	/// loop, not during it.
	/// </summary>
	private List<ObstacleModelBase> _removeList = new List<ObstacleModelBase>();
	private List<DataObstacleTemplate> _obstacleList;
	private Dictionary<string, GameObject> _obstacleGoDict;
	private List<ObstacleModelBase> _unactiveObstacleList;  //非活动队列
	/// <summary>
	/// When true, objects come from the BP_POOL pool and DestoryObstacle despawns them instead of
	/// deactivating them.
	/// </summary>
	private bool _isEndless;
	
	/// <summary>
	/// Index into _obstacleList of the template DoGenObsGo reads next; callers set and advance it.
	/// </summary>
	private int _genIndex;

	//记录当前场景名称，避免错误的执行有关WP的函数
	private string _curWpName;

	//记录物件层的transform对象
	private Transform _obstacleFolder;

	/*
	 * 是否此关卡正在被使用。如果被使用，隐藏这个物件组就将delay10秒隐藏
	 */
	private bool _isInUse;

	//记录每个trigger的障碍生成位置信息
	private List<DataObstacleTemplate> _randomItemList = new List<DataObstacleTemplate>();

	//记录每个WP点下面有哪些动态障碍物，类似于以下格式
	//编号=001      该WP点对应的位置
	//001=1,4,9		该WP点对应的三个动态物件
	private Dictionary<int, List<ObstacleModelBase>> _obsDict = new Dictionary<int, List<ObstacleModelBase>>();

	/// <summary>
	/// The collections are created once per component here and only cleared later, so a pooled
	/// group reuses the same instances.
	/// </summary>
	void Awake() {
		_obstacleList = new List<DataObstacleTemplate>();
		_obstacleGoDict = new Dictionary<string, GameObject>();
		_unactiveObstacleList = new List<ObstacleModelBase> ();
		_obstacleFolder = transform;
	}

	/// <summary>
	/// Resets state when the pool hands this group out again. _obsDict and _randomItemList are not
	/// cleared here; RemoveObsGroup and DoReadObsFile clear them.
	/// </summary>
	void OnSpawned() {
		_obstacleList.Clear ();
		_obstacleGoDict.Clear ();
		_unactiveObstacleList.Clear ();
		_isInUse = false;
	}

	/// <summary>
	/// 生成障碍物，构造障碍物实例数据。
	/// </summary>
	public void InitObstacle(string levelObs, string wpName, bool isEndless, int startKeyWpIndex) {
		//首先才c干
		_isInUse = false;

		_curWpName = wpName;

		_isEndless = isEndless;

		transform.name = "obs_" + wpName;
		
		//读入障碍物设计文件
		DoReadObsFile(levelObs);
		
		
		// Every template is generated in this single call, one object per loop pass.
		_genIndex = 0;
		int showCount = 0;

		//重点在于下面这段代码以几毫秒的速度往前跑。因为你生成的GameObject不是同时激活的，你生成一个以后，它可能吃到下一帧才激活。
		//所以，这段代码跑的那么块，以至于看起来好像同时生成所有障碍物了。
		while (_genIndex < _obstacleList.Count) {
			DoGenObsGo ();
			
			showCount++;
			
			_genIndex++;

		}

		// Only obstacles under the chosen key waypoints are shown now, e.g. start 4 shows indexes
		// 4, 5 and 6. The rest wait for later ShowObsWithKeyWp calls. Debug mode covers indexes 0
		// to 99.
		if (RaceScene.getInstance().isDebug) {
			//Debug模式直接显示所有的障碍物
			ShowObsWithKeyWpRange(0, 100);
		} else {
			//非Debug模式开始3个
			ShowObsWithKeyWpRange(startKeyWpIndex, 3);
		}
	}

	/// <summary>
	/// Same setup as InitObstacle, but always endless and built over several frames. It returns
	/// early when there is no design name or the scene has no obstacle design.
	/// </summary>
	public void InitObstacleCoroutine(string levelObs, string wpName) {
		if (levelObs == null || levelObs.Length == 0 || !RaceScene.getInstance().haveObstacleDesign) {
			return;
		}

		//首先才c干
		_isInUse = false;
		
		_isEndless = true;

		_curWpName = wpName;
		
		transform.name = "obs_" + wpName;

		StartCoroutine (DoInitObs (levelObs));
	}

	/// <summary>
	/// Waits a frame before reading the file and again before generating, then creates at most
	/// three obstacles per frame: 10 templates take four frames (3, 3, 3, 1). Only obstacles with
	/// keyWpIndex below 5 are shown while being built.
	/// </summary>
	IEnumerator DoInitObs(string levelObs) {
		yield return new WaitForEndOfFrame ();
		
		//读入障碍物设计文件
		DoReadObsFile (levelObs);

		yield return new WaitForEndOfFrame ();
		
		_genIndex = 0;
		int len = _obstacleList.Count;
		while (_genIndex < len) {
			int forCount = 0;
			while(forCount < 3 && _genIndex < len){
				ObstacleModelBase modelBase = DoGenObsGo ();

				//只显示trigger index小于5的障碍物。
				if(modelBase!=null && modelBase.keyWpIndex < 5)
					modelBase.ShowObstacle ();
				
				_genIndex++;

				forCount++;
			}

			yield return new WaitForEndOfFrame ();
		}

		// If ActiveObs did not run during the build, the whole group is deactivated until it is
		// activated later.
		if(!_isInUse){
			CloseObs();
		}
	}

	/// <summary>
	/// Rebuilds _obstacleList from the XML. Templates at Vector3.zero are skipped, and random item
	/// boxes are held back in _randomItemList only when the race needs one.
	/// </summary>
	private void DoReadObsFile(string levelObs) {
		RaceInfo raceInfo = RaceManager.getInstance ().raceInfo;
		bool checkRandomItem = raceInfo.IsNeedRandomItem ();

		//读入障碍物设计文件
		SecurityElement securityEle = XmlUtil.readXml(GlobalConstant.OB_XML_DIR, string.Format("{0}.xml", levelObs), true);
		
		_obstacleList.Clear ();
		_randomItemList.Clear ();
		
		if (securityEle.Children != null) {
			
			foreach (SecurityElement childEle in securityEle.Children) {
				DataObstacleTemplate dt = new DataObstacleTemplate();
				dt.initWithXml(childEle);
				
				if (dt.position == Vector3.zero) {
					continue;
				}

				if(dt.obstacleType == (int)ObstacleType.RANDOM_ITEM_BOX){
					if(checkRandomItem){
						_randomItemList.Add(dt);
					}
				}else{
					_obstacleList.Add(dt);
				}
			}
			
			// One box is kept. With 4 candidates, Random.Range(0, 4) picks index 0 to 3, the pick
			// is appended after all regular templates, and then raceInfo.UpdateRandomItem is
			// called.
			if (checkRandomItem && _randomItemList.Count > 0) {
				//随机怪物生成
				int randIndex = UnityEngine.Random.Range(0, _randomItemList.Count);
				DataObstacleTemplate dt = _randomItemList[randIndex];
				_obstacleList.Add(dt);
				
				raceInfo.UpdateRandomItem();
			}
		}
	}

	//移除障碍物
	public void RemoveObsGroup() {
		// Each object is despawned to BP_POOL and reparented under it. An exception on one object
		// is swallowed, so the loop goes on with the rest.
		foreach (GameObject go in _obstacleGoDict.Values) {
			try{
				PoolManager.Pools[DalsarexConstant.BP_POOL].Despawn(go.transform);
				go.transform.parent = PoolManager.Pools[DalsarexConstant.BP_POOL].transform;
			}catch(System.Exception){}
		}

		//同时清空obs index dict
		_obstacleGoDict.Clear ();
		_unactiveObstacleList.Clear ();
		_obsDict.Clear ();
	}

	/// <summary>
	/// 生成障碍物Go
	/// </summary>
	/// <returns>The obstacle go.</returns>
	private ObstacleModelBase DoGenObsGo() {
		//从障碍物列表获取一个dataObstacleTemplate
		DataObstacleTemplate dt = _obstacleList[_genIndex];

		//根据dataObstacleTemplate的obstacleType获取该种Obstacle的所有配置Prefab
		DataObstaclePrefab dataObPrefab = ConfigDataModel.getInstance().GetObstacleEle(dt.obstacleType, dt.obstacleId);
		if(dataObPrefab.obstacleType == (int)ObstacleType.RANDOM_ITEM_BOX){
			int index = dataObPrefab.GetIndex4RandomItem();
			int obs_type = dataObPrefab.GetRandomItemObsType(index);
			int obs_id = dataObPrefab.GetRandomItemObsId(index);

			dataObPrefab = ConfigDataModel.getInstance().GetObstacleEle(obs_type, obs_id);
		}

		//生成障碍物
		ObstacleModelBase modelBase = GenObstacleGo (dataObPrefab, dt);
		
		//设置位置
		if (modelBase != null) {
			// When the model script sits on a child, the child's parent is placed instead, so the
			// split object moves as one.
			if(modelBase.isChildGo){
				modelBase.transform.parent.position = dt.position;
				modelBase.transform.parent.rotation = Quaternion.Euler(dt.rotation);
				modelBase.transform.parent.parent = _obstacleFolder.transform;

				//不知道为什么，居然会被放大。然后需要把localScale设置为1
				modelBase.transform.parent.localScale = Vector3.one;
			}else{
				modelBase.transform.position = dt.position;
				modelBase.transform.rotation = Quaternion.Euler(dt.rotation);
				modelBase.transform.parent = _obstacleFolder.transform;

				//不知道为什么，居然会被放大。然后需要把localScale设置为1
				modelBase.transform.localScale = Vector3.one;
			}
			
			// Runs after position, rotation, parent and scale are final, then tells the model that
			// generation has finished.
			modelBase.SetOldTransformInfo();

			modelBase.FinishGenObstacle();
		}

		return modelBase;
	}

	/// <summary>
	/// Uses the pool when isPool is set or the group is endless, and otherwise loads and
	/// instantiates the prefab. Returns null when the config or prefab is missing. Pooled objects
	/// spawn at the group's position and DoGenObsGo moves them afterwards.
	/// </summary>
	public ObstacleModelBase GenObstacleGo(DataObstaclePrefab dataObstacle, DataObstacleTemplate dt, bool isPool = false) {
		if (dataObstacle == null) {
			return null;
		}

		GameObject go;

		if (isPool || _isEndless) {
			// A pool for this prefab is created on first use, with preload taken from
			// OBS_POOL_SIZE_DICT when the prefab is listed there and 1 otherwise.
			if(!PoolManager.Pools[DalsarexConstant.BP_POOL].prefabs.ContainsKey(dataObstacle.prefabName))
			{
				int preload = 1;
				int cacheMax = 10;
				if(DalsarexConstant.OBS_POOL_SIZE_DICT.ContainsKey(dataObstacle.prefabName)){
					int[] vals = DalsarexConstant.OBS_POOL_SIZE_DICT[dataObstacle.prefabName];
					preload = vals[0];
					cacheMax = vals[1];
				}
				cacheMax = 0;
				BPPoolManager.getInstance().InitPrefabPool(DalsarexConstant.BP_POOL, "Obstacle/" + dataObstacle.prefabName, preload, cacheMax);
			}

			Transform tGo = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn(dataObstacle.prefabName, transform.position, Quaternion.identity);
			go = tGo.gameObject;
		} else {
			Object prefab = GameAssetManager.getInstance ().LoadPrefab ("Obstacle", dataObstacle.prefabName);
			if (prefab == null) {
				return null;
			}

			go = Instantiate(prefab) as GameObject;
		}

		ObstacleModelBase modelBase = go.GetComponent<ObstacleModelBase> ();

		// The model script is looked up first on the root, then on active children, then on any
		// child including inactive ones, which is switched on. A script found below the root is
		// marked isChildGo.
		if (modelBase == null) {
			//如果空的，再尝试一次。因为有些障碍物会存在将一个障碍物切分成几份，分散到不同的层级之中
			modelBase = go.GetComponentInChildren<ObstacleModelBase> ();
			if(modelBase){			
				modelBase.isChildGo = true;
			}else{
				//如果空的，再尝试一次。因为有些障碍物会存在将一个障碍物切分成几份，分散到不同的层级之中
				ObstacleModelBase[] modelCs = go.GetComponentsInChildren<ObstacleModelBase> (true);
				if (modelCs.Length > 0) {
					modelBase = modelCs [0];
					modelBase.gameObject.SetActive (true);
					modelBase.isChildGo = true;
				}
			}
		} else {
			modelBase.isChildGo = false;
		}

		if (modelBase) {
			// Ids come from the manager's running counter, e.g. "3_7_12", so the Add below gets a
			// new key on each call.
			string genId = ObstacleManager.getInstance().GetNextObstacleGenId(dataObstacle.obstacleType, dataObstacle.obstacleId);

			modelBase.InitModel (dataObstacle, genId, dt);
			go.name = string.Format("{0}_{1}", dataObstacle.prefabName, genId);

			//记录Obstacle下标与KeyWp下标的关系
			if(dt!=null)
				AddObsDict(modelBase);

			_obstacleGoDict.Add (modelBase.GetGenerateId (), go);		
		}

		return modelBase;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public void RefreshObs() {
		//只处理10及以内的长度，超过直接舍弃，防止消灭远处的障碍物
		_removeList.Clear ();
		// Scans at most the first 10 queued obstacles per call. With 14 queued, entries 10 to 13
		// wait until earlier ones leave the queue.
		for (int i = 0, len = _unactiveObstacleList.Count; i < 10 && i < len; i++) {
			ObstacleModelBase modelBase = _unactiveObstacleList[i];

			if(Time.time > modelBase.refreshTime) {
				modelBase.ActiveSelf();
				_removeList.Add(modelBase);
			}
		}
		
		for (int i = 0; i < _removeList.Count; i++) {
			_unactiveObstacleList.Remove(_removeList[i]);
		}
	}

	/// <summary>
	/// Setting _isInUse here keeps DoInitObs from closing the group when its build finishes.
	/// </summary>
	public void ActiveObs() {
		gameObject.SetActive (true);

		_isInUse = true;
	}

	public void CloseObs() {
		gameObject.SetActive (false);
		_isInUse = false;
	}

	/// <summary>
	/// Shows key waypoints startIndex to startIndex+count-1, e.g. (2, 3) covers 2, 3 and 4, always
	/// using this group's own waypoint name.
	/// </summary>
	public void ShowObsWithKeyWpRange(int startIndex=0, int count=3) {
		for (int i = startIndex; i < startIndex + count; i++) {
			ShowObsWithKeyWp (i, _curWpName);
		}
	}
	
	/// <summary>
	/// Calls made with another waypoint name are ignored. One failing obstacle does not stop the
	/// rest from being shown.
	/// </summary>
	public void ShowObsWithKeyWp(int keyWpIndex, string wpName){
		//wpName一致并且此WP点下还有Obs没有显示
		if (wpName == _curWpName && _obsDict.ContainsKey(keyWpIndex)) {
			List<ObstacleModelBase> allShow = _obsDict[keyWpIndex];
			for(int i=0; i<allShow.Count; i++){
				ObstacleModelBase modelBase = allShow[i];

				try{
					modelBase.ShowObstacle();
				}catch(System.Exception){}
			}
		}
	}
	
	/// <summary>
	/// Mirror of ShowObsWithKeyWp using HideObstacle; hidden obstacles stay listed in _obsDict.
	/// </summary>
	public void HideObsWithKeyWp(int keyWpIndex, string wpName){
		//wpName一致并且此WP点下还有Obs没有显示
		if (wpName == _curWpName && _obsDict.ContainsKey(keyWpIndex)) {
			List<ObstacleModelBase> allShow = _obsDict[keyWpIndex];
			for(int i=0; i<allShow.Count; i++){
				ObstacleModelBase modelBase = allShow[i];

				try{
					modelBase.HideObstacle();
				}catch(System.Exception){}
			}
		}
	}

	/// <summary>
	/// Groups models by keyWpIndex, creating the list when the first model for that index arrives.
	/// </summary>
	private void AddObsDict(ObstacleModelBase modelBase) {
		List<ObstacleModelBase> showWpList;
		if (_obsDict.ContainsKey (modelBase.keyWpIndex)) {
			showWpList = _obsDict[modelBase.keyWpIndex];
		} else {
			showWpList = new List<ObstacleModelBase>();
			_obsDict.Add(modelBase.keyWpIndex, showWpList);
		}

		showWpList.Add (modelBase);
	}

	/// <summary>
	/// Returns false if the id does not belong to this group. On the removal path (isDestory or
	/// endless), the object leaves both indexes: trigger obstacles go to WpTriggerController, and
	/// endless ones are despawned. A delayed despawn reparents the object to the pool at once.
	/// Otherwise the model deactivates itself after the delay and is queued for RefreshObs to bring
	/// back.
	/// </summary>
	public bool DestoryObstacle(ObstacleModelBase modelBase, bool isDestory, float delayTime, bool isTriggerObs=false) {
		string genId = modelBase.GetGenerateId ();
		if (_obstacleGoDict.ContainsKey (genId)) {
			GameObject go = _obstacleGoDict[genId];
			if (isDestory || _isEndless) {
				if(isTriggerObs){
					WpTriggerController.getInstance().removeTriggerObs(go.transform);
				}else if(_isEndless){
					if(delayTime > 0){
						PoolManager.Pools[DalsarexConstant.BP_POOL].Despawn(go.transform, delayTime);
						go.transform.parent = PoolManager.Pools[DalsarexConstant.BP_POOL].transform;
					}else{
						PoolManager.Pools[DalsarexConstant.BP_POOL].Despawn(go.transform);
					}
				}
				_obstacleGoDict.Remove(genId);

				//记录Obstacle下标与KeyWp下标的关系
				if (_obsDict.ContainsKey (modelBase.keyWpIndex)) {
					_obsDict[modelBase.keyWpIndex].Remove(modelBase);
				}
			} else {
				modelBase.UnActiveSelf(delayTime);
				_unactiveObstacleList.Add (modelBase);
			}
			
			return true;
		}
		
		return false;
	}

	public GameObject GetObsGoByGenerateId(string genId) {
		if (_obstacleGoDict.ContainsKey (genId)) {
			return _obstacleGoDict[genId];
		}

		return null;
	}

	/// <summary>
	/// Gets the nearest ob.获取离指定位置最近的障碍物函数，目前只有CloseRandomItem使用，但是其易出错，不推荐使用。
	/// </summary>
	/// <returns>The nearest ob.</returns>
	/// <param name="pos">Position.</param>
	public ObstacleModelBase GetNearestObs(Vector3 pos) {
		// Linear scan over every generated object by world distance. Returns null when there are
		// none, and reads the model script from the root or its children.
		GameObject targetGo = null;
		float distance = float.MaxValue;
		foreach (GameObject go in _obstacleGoDict.Values) {
			float newDis = Vector3.Distance(go.transform.position, pos);
			if(newDis < distance){
				distance = newDis;
				targetGo = go.gameObject;
			}
		}

		if (targetGo == null) {
			return null;
		}

		ObstacleModelBase modelBase = targetGo.GetComponent<ObstacleModelBase> ();
		if (modelBase == null) {
			modelBase = targetGo.GetComponentInChildren<ObstacleModelBase> ();
		}

		return modelBase;
	}
}
