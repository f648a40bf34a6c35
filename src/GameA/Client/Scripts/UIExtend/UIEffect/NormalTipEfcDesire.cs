/*
 * Plays a tip pop effect: a 0.3-second scale up to 1.1 on x and y, plus a 0.2-second fade tween
 * that a coroutine starts 0.1 seconds later.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class NormalTipEfcDesire : MonoBehaviour
{
	public GrahpicAniSettle ani;
	public Text text;
	private object mOnLuaFunc;
	
	void Excute(object luaFunc)
	{
		mOnLuaFunc = luaFunc;

		ani.DoTweenerScaleAni (new Vector3(1.1f, 1.1f, 1f), 0.3f, Complete);

		StartCoroutine (DelayPlay ());
	}

	IEnumerator DelayPlay()
	{
		yield return new WaitForSeconds (0.1f);
		ani.DoTweenFadeAni (0f, 0f, 0.2f, null, true);
	}

	void Complete()
	{
	}

	void OnDisable()
	{
		mOnLuaFunc = null;
	}
}
