/*
 * Sets a base slider and pulls a RectTransform's right edge inward, scaled by the first fill and
 * by secondPercent.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultilayerNewSlider : MultilayerSlider {
    public Slider SecondSlider;
    public RectTransform rec;

    public void SetSliderValue(float firstPercent, float secondPercent, string val, float width) {
        slider.value = firstPercent;
        // A width of 200, a first value of 0.5 and a second value of 0.5 give (100-6)×(-0.5) =
        // -47, while a second value of 1 gives 0.
        rec.offsetMax = new Vector2((width * firstPercent - 6) * (secondPercent - 1), 0);
        value.text = val;
    }
}
