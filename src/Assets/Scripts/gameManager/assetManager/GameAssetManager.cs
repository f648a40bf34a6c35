/*
 * Loads prefabs and other objects by name, preferring an asset bundle file in the patch folder and
 * falling back to Resources. The config's DataAssetPrefab entry for a name supplies its bundle and
 * an optional dependency bundle. Opened bundles are cached by name in assetHashDict, and
 * assetKeyList records them for UnloadAll.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameAssetManager : SingletonBase<GameAssetManager>
{
    private string 					PathURL;
	private string 					patchPath;

	private List<DataAssetBundle>	assetBundleList;
	private int 					bundleIndex;
	private int 					maxBundleIndex;
    private WWW 					bundleDownloader;
	private bool 					isDownloadAssetFinish;
	private bool 					isDownloadDataFinish;
	private Dictionary<string, AssetBundle> assetHashDict = new Dictionary<string, AssetBundle>();
	private List<string>			assetKeyList = new List<string>();

	// Use this for initialization
	void Awake()
	{
		patchPath = GlobalConstant.PATCH_FILE_FOLDER;
		// Clears Unity's download cache on startup; the bundles here are read from local files.
		Caching.CleanCache();
		isDownloadAssetFinish = false;
		isDownloadDataFinish = false;
	}

	private AssetBundle _shaderBundle;
	private Material grayMat;

	public void LoadBaseAB()
	{
		if (_shaderBundle == null)
		{
			// Opens the shader bundle once, and only if its file exists.
			string assetBundleName = patchPath + "ShadersList.assetbundle";
			if (System.IO.File.Exists(assetBundleName))
			{
				_shaderBundle = AssetBundle.CreateFromFile(assetBundleName);
			}
		}
	}

	public UnityEngine.Object LoadPrefab(string wholeName, bool isAb = true)
	{
		string[] strArr = wholeName.Split('/');
		// wholeName must contain '/', because it is split at the last one: "iShader/UIGrayScale"
		// gives folder "iShader" and name "UIGrayScale". With no '/', Substring(0, -1) throws.
		int i             = wholeName.LastIndexOf('/');
		string folder     = wholeName.Substring(0, i);
		string prefabName = wholeName.Substring(i + 1);
		return LoadPrefab(folder, prefabName);
	}

	public UnityEngine.Object LoadPrefab(string folder, string prefabName)
	{
		DataAssetPrefab assetPrefab    = SingletonBase<ConfigDataModel>.getInstance().getDataAssetPrefab(prefabName);
		return LoadPrefab(folder, prefabName, assetPrefab);
	}

	public UnityEngine.Object LoadPrefab(string folder, string prefabName, DataAssetPrefab assetPrefab)
	{
		// Names with no config entry load only from Resources.
		if (assetPrefab == null)
		{
			UnityEngine.Object go = Resources.Load(folder + "/" + prefabName);
			return go;
		}

		string assetBundleName = assetPrefab.abName;
		string dependencies    = assetPrefab.dependencies;

		// The dependency bundle is opened and cached before the main bundle so that assets
		// referencing it can load. One that fails to open is not cached, so the next call tries
		// again.
		if(!string.IsNullOrEmpty(dependencies))
		{
			if (!assetHashDict.ContainsKey(dependencies))
			{
				string fullName = patchPath + dependencies + ".assetbundle";
				AssetBundle dabao = AssetBundle.CreateFromFile(fullName);
				if (dabao != null)
				{
					assetHashDict.Add(dependencies, dabao);
					assetKeyList.Add(dependencies);
				}
			}
		}

		string path = patchPath + assetBundleName + ".assetbundle";
		if (System.IO.File.Exists(path))
		{
			AssetBundle ab;
			if (assetHashDict.ContainsKey(assetBundleName))
			{
				ab = assetHashDict[assetBundleName];
			}
			else
			{
				ab = AssetBundle.CreateFromFile(path);
				assetHashDict.Add(assetBundleName, ab);
				assetKeyList.Add(assetBundleName);
			}

			// A bundle without the named asset falls back to Resources, as does a missing bundle
			// file.
			Object cachedAsset = ab.Load(prefabName);
			if(cachedAsset == null)
			{
				return Resources.Load(folder + "/" + prefabName);
			}
			else
			{
				return cachedAsset;
			}
		}
		else
		{
			return Resources.Load(folder + "/" + prefabName);
		}
	}

	public void UnloadAll()
	{
		for (int i = 0; i < assetKeyList.Count; i++)
		{
			string key = assetKeyList[i];
			UnloadAssetBundle(key);
		}
		
		assetKeyList.Clear();
		assetHashDict.Clear();
	}
	
	public void UnloadAssetBundle(string assetBundleName)
	{
		if(assetHashDict.ContainsKey(assetBundleName))
		{
			AssetBundle dabao = assetHashDict[assetBundleName];
			// false unloads the bundle's data but keeps objects already loaded from it alive.
			dabao.Unload(false);
			assetHashDict.Remove(assetBundleName);
		}
	}

	public Material GetGrayMat(bool gray)
	{
		// Unity's bool test is also true for a destroyed material, so it reloads in that case;
		// callers asking for no gray get null.
		if (!grayMat)
		{
			grayMat = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iShader/UIGrayScale", true) as Material;
		}
		return gray ? grayMat : null;
	}
}
