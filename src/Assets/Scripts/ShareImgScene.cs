/*
 * Batch-renders share images. For each combination of rabbit avatar, core and city it rebuilds the
 * panel, renders the camera into a screen-sized texture and saves the result as a JPG. GenShareImg
 * drives the loop and Capture starts the render coroutine. The two hand off through isCaptureDone,
 * which Capture clears and the render coroutine sets once the file is written. The button wired in
 * Start launches the whole batch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.IO;
using DG.Tweening;

public class ShareImgScene : MonoBehaviour {

	public Image CityImg;
	public Transform RabbitParent;
	public Transform CoreParent;
	public RectTransform cavRectTransform;

	public bool isCaptureDone = false;

	public SingleUIResponse WechatCmuBtn;

	
	public Camera cam;
	GameObject _lastRabbitGo;
	GameObject _lastCoreGo;
	void Start () {
		WechatCmuBtn.AddEvent(()=>{ DoGenShareImg();}, UnityEngine.EventSystems.EventTriggerType.PointerClick);

	}
	public void InitPanel(int avid,int coreid,int cityId)
	{
		GetCityImg(cityId);
		GetRabbit2D(avid);
		GetCore2D(coreid);
	}

	void GetCityImg(int cityId)
	{
		uGUIPlayTool.LoadTextruePrefab("ShareImg/bg/ShareScene_"+cityId,CityImg,true);
	}

	void GetRabbit2D(int avId)
	{
		// The previous child is destroyed at once, so only one rabbit remains under RabbitParent
		// when the next capture renders.
		if (_lastRabbitGo!=null) {
			DestroyImmediate(_lastRabbitGo);
		}
		_lastRabbitGo =  ResourceLoad("Sprite/ShareImg/Rabbit2D/Share_RabbitAv_",avId,RabbitParent);
	}

	void GetCore2D(int coreId)
	{
		if (_lastCoreGo!=null) {
			DestroyImmediate(_lastCoreGo);
		}
		_lastCoreGo = ResourceLoad("Sprite/ShareImg/Core2D/Share_Core_",coreId,CoreParent);
	}

	GameObject ResourceLoad(string path,int id,Transform parent)
	{
		// Loads path plus id, for example Share_Core_101 for core 101, and parents the instance
		// under the given transform.
		UnityEngine.Object go = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(path+id,true);
		return uGUIPlayTool.AddChild(go, parent);
	}

	public void DoGenShareImg()
	{
		StartCoroutine(GenShareImg());
	}

	IEnumerator GenShareImg()
	{
		// 6 × 10 × 8 = 480 captures, taken one at a time.
		int[] rabbitIdArr = new int[]{1400,1401,1402,1403,1404,1405};
		int[] coreIdArr = new int[]{101,103,104,105,106,108,109,110,111,112};
		int[] sceneIdArr = new int[]{100,101,110,111,120,121,130,131};

		for(int i=0;i<rabbitIdArr.Length;i++)
		{
			for(int j=0;j<coreIdArr.Length;j++)
			{
				for(int k=0;k<sceneIdArr.Length;k++)
				{

					InitPanel(rabbitIdArr[i],coreIdArr[j],sceneIdArr[k]);
					Capture(rabbitIdArr[i],coreIdArr[j],sceneIdArr[k]);
					// Capture's coroutine runs to its first yield before Capture returns, so the
					// flag is already false here; the loop polls every 0.2 s.
					while (!isCaptureDone) 
					{
						yield return new WaitForSeconds(0.2f);
					}
				}
			}
		}
    }

	public void Capture(int avid,int coreid,int cityId)
	{
		isCaptureDone = false;
		WechatCmuBtn.gameObject.SetActive(false);
		// For example share_1400_101_100.jpg for rabbit 1400, core 101 and city 100.
		string fileName = GlobalConstant.SCREENSHOT_FOLDER+"share_" + avid+"_"+coreid+"_"+cityId +".jpg";
		float screen_x = Screen.width;
		float screen_y = Screen.height;
		StartCoroutine(CaptureByCameraCoroutine(cam, new Rect(0, 0, screen_x, screen_y), fileName));
	}

	IEnumerator CaptureByCameraCoroutine(Camera mCamera, Rect mRect, string mFileName)  
	{  
		yield return new WaitForEndOfFrame();  
		mCamera.enabled = true;
		cavRectTransform.localScale = Vector3.one;
		//生成一个RenderTexture对象  
		RenderTexture _render = new RenderTexture((int)mRect.width, (int)mRect.height, 0);  
		mCamera.targetTexture = _render;  
		mCamera.Render();  
		RenderTexture.active = _render;  
		//生成一个Texture2D对象  
		Texture2D _texture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);  
		// ReadPixels copies from RenderTexture.active, so it must come after active is set to
		// _render.
		_texture.ReadPixels(mRect, 0, 0);  
		_texture.Apply();  
		mCamera.targetTexture = null;  
		RenderTexture.active = null;  
		GameObject.Destroy(_render);  
		//生成图片  
		byte[] _bytes = _texture.EncodeToJPG();  
		GameObject.Destroy(_texture);
		System.IO.File.WriteAllBytes(mFileName, _bytes);
		mCamera.enabled = false;
		isCaptureDone = true;

	} 

}
