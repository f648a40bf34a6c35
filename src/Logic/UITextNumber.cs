/*
 * Animated counter on a Text. AddNumber adds to a pending amount. Each frame, Update moves up to
 * speed of that amount into curValue and redraws the text. When the pending amount runs out, it
 * calls the stored end action. SetNumber sets the value at once and cancels any pending amount.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UITextNumber : MonoBehaviour
{
    //每次递增的数值,尽量用整数而不用float
    public int speed = 1;

    /// <summary>
    /// Amount still to add; when it is 0, Update does nothing.
    /// </summary>
    int deltaValue = 0;

    float curValue;

    string prefix = string.Empty;

    Text label;

    bool highSpeed;

    UnityAction endAct;

    void Awake()
    {
        // Initial value comes from the label text; non-integer text starts the counter at 0.
        if (label == null) label = GetComponent<Text>();

        deltaValue = 0;

        int val;

        if(int.TryParse(label.text,out val))
        {
            curValue = val;
        }
        else
        {
            curValue = 0;
        }
    }

    void Update()
    {
        if (deltaValue != 0)
        {
            //理想状态不应该触发这个
            if (highSpeed && curValue > speed * 10)
            {
                speed *= 10;
            }

            int num = speed;

            // Final step takes only the remainder. For example, 7 pending at speed 3 adds 3, 3 and
            // then 1. A negative pending amount is always ≤ speed, so it is applied in a single
            // frame.
            if (deltaValue <= speed)
            {
                num = deltaValue;
                deltaValue = 0;

                if(endAct != null)
                {
                    // endAct is not cleared here, so a later AddNumber call without an action runs
                    // it again when that count finishes.
                    endAct();
                }
            }
            else
            {
                deltaValue -= speed;
            }

            curValue += num;
            // Rounds to a whole number and puts the prefix from the duration overload in front.
            label.text = prefix + curValue.ToString("0");
        }
    }

    public void Hide()
    {
        if (label == null) label = GetComponent<Text>();
        label.enabled = false;
    }

    public void Show()
    {
        if (label == null) label = GetComponent<Text>();
        label.enabled = true;
    }

    public void SetNumber(int value)
    {
        // Each entry point fetches the label itself, so these methods work even before Awake.
        if (label == null) label = GetComponent<Text>();

        SetNumber(value, label.color);
    }

    public void SetNumber(float value)
    {
        if (label == null) label = GetComponent<Text>();

        SetNumber(value, label.color);
    }

    public void SetNumber(float value, Color color)
    {
        if (label == null) label = GetComponent<Text>();

        curValue = value;
        deltaValue = 0;
        // Float values show one decimal; no prefix is added, and later animated updates switch
        // back to whole numbers.
        label.text = curValue.ToString("F1");

        label.color = color;
    }

    public void SetNumber(int value, Color color)
    {
        if (label == null) label = GetComponent<Text>();

        curValue = value;
        deltaValue = 0;
        label.text = curValue.ToString("F0");

        label.color = color;
    }

    public void AddNumber(int value)
    {
        AddNumber(value,speed);
    }

    public void AddNumber(int value, int speed,bool highSpeed, UnityAction endAct)
    {
        this.highSpeed = highSpeed;
        this.endAct = endAct;
        AddNumber(value, speed);
    }

    public void AddNumber(string prefix,int value, float duration, UnityAction endAct)
    {
        // Picks a per-frame step that finishes in about duration seconds. For example, 300 over 2
        // seconds at 30 FPS gives 5 per frame. A step that truncates to 0 is raised to 1, so the
        // count still moves.
        int tmpSpeed = (int)(value / (duration * GameManager.graphicSetting.FPS));

        if(tmpSpeed == 0)
        {
            tmpSpeed = 1;
        }

        this.prefix = prefix;
        AddNumber(value, tmpSpeed, false,endAct);
    }

    public void AddNumber(int value, int speed)
    {
        // Amounts add onto any unfinished pending amount, and the speed is replaced. A speed of 0
        // or less never drains a positive amount, so endAct is never reached.
        deltaValue += value;
        this.speed = speed;
    }

   public float GetCurValue()
    {
        return curValue;
    }

   public void SetColor(Color color)
   {
       if(label == null)
       {
           label = GetComponent<Text>();
       }
       
       label.color = color;
   }


    void Test()
    {
        AddNumber(123, 1, true, delegate
            {
                Debug.Log("done!");
            });
    }
}
