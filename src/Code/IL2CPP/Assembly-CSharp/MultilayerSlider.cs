// A slider with its value text (MultilayerNewSlider adds a second layer).
using UnityEngine;
using UnityEngine.UI;

public class MultilayerSlider : MonoBehaviour
{
    public Slider slider;
    public Text value;

    public void SetSliderValue(float percent, string val)
    {
        // percent goes straight to the slider, so it must lie in its min..max range.
        slider.value = percent;
        value.text = val;
    }
}
