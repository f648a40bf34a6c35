/*
 * Shows a 0–1 value by setting a mask's width to that fraction of the width the mask had when
 * first initialised. The value setter clamps the value, resizes the mask and raises
 * onValueChanged. SetValue also writes the label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
public class UIMaskSlider : MonoBehaviour
{
    [SerializeField]
    Image sliderFG;

    /// <summary>
    /// Full mask width, captured once by Init; later resizes scale from it.
    /// </summary>
    float originWidth = 0;

    public UnityAction<float> onValueChanged;

    [SerializeField]
    private RectTransform maskTrans;

    [SerializeField]
    private Text valueText;

    bool init = false;

   
    [SerializeField]
    private float m_value;

    public float value
    {
        get
        {
            return m_value;
        }
        set
        {

            // Out-of-range input is clamped; for example, 1.4 becomes 1 and -0.2 becomes 0.
            m_value = Mathf.Clamp(value, 0, 1);

            UpdateVisuals(m_value);

            if (onValueChanged != null)
            {
                onValueChanged.Invoke(value);
            }
        }
    }

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (!init)
        {
            originWidth = maskTrans.sizeDelta.x;
            init = true;
        }
    }

    public void SetValue(float value, string str)
    {
        this.value = value;
        UpdateVisuals(this.value);

        if(valueText)
        {
            valueText.text = str;
        }
    }

    public void SetFgColor(Color color)
    {
        sliderFG.color = color;
    }

    public void SetText(string str)
    {
        valueText.text = str;
    }

    private void UpdateVisuals(float value)
    {
        // Init is called here too, so setting the value before Awake still captures the full width
        // first. For example, a full width of 200 and a value of 0.25 give a width of 50.
        Init();
        maskTrans.sizeDelta = new Vector2(originWidth * value, maskTrans.sizeDelta.y);
    }
}
