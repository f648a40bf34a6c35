/*
 * Holds inspector-editable race settings for a level and a list of dummy rabbits, each able to
 * load replay text for its AI.
 */
using UnityEngine;
using System.IO;
using System;
using DG.Tweening;

public class RaceSceneDebug : MonoBehaviour
{
	public int levelId;
	public int sceneResId;
	public bool isRecord;
	public float levelDamageFactor = 1.0f;
	public string endlessDifficulty;
	public string endlessDamageFactor;
	
	public int FPS = 60;
	public ShadowType shadowType;

	public DummyRabbitInfo[] rabbitArr;

	/// <summary>
	/// Serializable so the array shows and saves in the Unity inspector.
	/// </summary>
	[System.Serializable]
	public class DummyRabbitInfo
	{
		public int rabbitId;
		public int avatarId;
		public int nitroCoreId = 101;//竞速
		public int nitroCoreStar = 1;
		public int nitroCoreLevel = 1;
		public int startNitroValue;
		public float startSpeedPerSec = 3f;
		public float maxSpeedPerSec = 5f;
		public float accelerate = 0.1f;
		public float totalHp = 400;
		public float curHp = 400;
		public float nitroMax = 450;
		public float nitroConsumeSpeed = 90;

		public float extraPercentScore = 1;
		public int appleScore = 10;
		public int pineappleScore = 20;
		public int watermelonScore = 50;

		public string aiFile;

		public int[] skillIdArr;
		public int[] skillLevelArr;

		public string GetAI()
		{
			// aiFile "bot" reads dataPath/Replay/bot.lrp. A missing file returns an empty string
			// and logs nothing.
			string fileName = Application.dataPath + "/Replay/" + aiFile + ".lrp";
			string file = string.Empty;
			if (File.Exists(fileName)) {
				file = File.ReadAllText(fileName);
				Debug.Log (file);
			}
			return file;
		}

	}
}
