/*
 * Shows a message on the Text on this object and clears it once showTime seconds have passed;
 * Update checks the deadline every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextLife : MonoBehaviour
{
    public float showTime = 2.0f;			// Text lifetime duration

    Text label;

    float hideTime;
    /// <summary>
    /// Ensures the text is cleared only once per message.
    /// </summary>
    bool hasContent = false;

    void Awake()
    {
        hideTime = Time.time;
        label = GetComponent<Text>();
    }

    void Update()
    {
        if (hasContent && Time.time > hideTime)
        {
            label.text = string.Empty;
            hasContent = false;
        }
    }

    public void ShowInfo(string text)
    {
        ShowInfo(text, Color.black);
    }

    public void ShowInfo(string text, Color color)
    {
        label.text = text;
        label.color = color;
        hasContent = true;
        // A showTime of -1 keeps the message until another ShowInfo call. Otherwise, a message
        // shown at Time.time 10 with showTime 2 is cleared on the first frame after 12.
        if (showTime == -1)
        {
            hideTime = float.MaxValue;
        }
        else
        {
            hideTime = Time.time + showTime;
        }
    }
}
