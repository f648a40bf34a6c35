/*
 * One attribute row in a popup. It has a name label and a value label, and it can also have a
 * slider, a two-layer slider, a row of heart icons and a particle effect. The SetContent and
 * SetItems overloads fill whichever of these the row's prefab uses. SyncHeart grows a pool of
 * heart copies on demand and reuses them on later calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAttributeItem : MonoBehaviour
{
	public Text text1;

	public Text text2;

	public Text SliderText;

	public Slider slider;

	public MultilayerNewSlider Multilayerslider;

	public GameObject HeartPrefab;

	public GameObject ParticyleSys;

	public RectTransform rect;

	/// <summary>
	/// Heart copies made by SyncHeart. They are kept and reused across calls and never destroyed
	/// here, so the list only grows.
	/// </summary>
	private List<GameObject> heartList = new List<GameObject>();

	public void SetContent(AttributeReveal reaveal)
	{
		text1.text = reaveal.name;
		text2.text = reaveal.value;
	}

	public void SetContent(string name, string value)
	{
		text1.text = name;
		text2.text = value;
	}

	/// <summary>
	/// maxValue goes to the second label and value to the slider caption; the slider position is
	/// left unchanged.
	/// </summary>
	public void SetContent(string name, string maxValue, string value, bool ismax)
	{
		text1.text = name;
		text2.text = maxValue;
		SliderText.text = value;
	}

	/// <summary>
	/// Here maxValue becomes the slider position itself, so it must lie in the slider's range,
	/// which is 0 to 1 by default for a Unity Slider.
	/// </summary>
	public void SetContent(string name, float maxValue, string value)
	{
		text1.text = name;
		slider.value = maxValue;
		SliderText.text = value;
	}

	public void SyncHeart(int nowHeartNum, int maxHeartNum)
	{
		// Every pooled heart is hidden first, so hearts past a smaller maxHeartNum from an earlier
		// call stay hidden.
		for (int i = 0; i < heartList.Count; i++)
		{
			ExtensionFunction.Visible(heartList[i], false);
		}
		for (int j = 0; j < maxHeartNum; j++)
		{
			// A copy is made only when the pool is short. For example, with 3 pooled and
			// maxHeartNum 5, copies are made for indices 3 and 4.
			if (j >= heartList.Count)
			{
				GameObject gameObject = Object.Instantiate(HeartPrefab) as GameObject;
				gameObject.transform.SetParent(HeartPrefab.transform.parent);
				gameObject.transform.localScale = HeartPrefab.transform.localScale;
				gameObject.transform.localEulerAngles = Vector3.zero;
				gameObject.transform.localPosition = Vector3.zero;
				heartList.Add(gameObject);
			}
			// Child 0 is shown only for the first nowHeartNum hearts, so nowHeartNum 2 with
			// maxHeartNum 5 shows it on two hearts and hides it on three.
			ExtensionFunction.Visible(heartList[j].transform.GetChild(0), j < nowHeartNum);
			ExtensionFunction.Visible(heartList[j], true);
		}
	}

	public void SetItems(string txt, string propertyAdd, float firstPercent, float secondPercent, string val)
	{
		text1.text = txt;
		text2.text = propertyAdd;
		// The row's current rect width is passed along with the two percentages and the caption.
		Multilayerslider.SetSliderValue(firstPercent, secondPercent, val, rect.rect.width);
	}

	public void SetItems(string txt, float firstPercent, float secondPercent, string val)
	{
		text1.text = txt;
		Multilayerslider.SetSliderValue(firstPercent, secondPercent, val, rect.rect.width);
	}

	public void PlaySystem()
	{
		// The effect object is turned off and back on within one call, so it is re-enabled even if
		// it was already showing.
		ExtensionFunction.Visible(ParticyleSys, false);
		ExtensionFunction.Visible(ParticyleSys, true);
	}
}
