/*
 * Holds a float together with a check copy: floor(value) plus a random offset bpA from 1 to 9999,
 * both set in SetValue. Every read through GetValue or the arithmetic helpers checks the pair and
 * calls GameManager.Cheat0Quit if they disagree.
 */
using UnityEngine;
using System;

[Serializable]
public class BpFloat
{
    private float value;

    private int bpValue;
    private int bpA;
    private int bpB;

    public BpFloat(float v)
    {
        this.bpA = UnityEngine.Random.Range(1, 10000);
        this.bpB = UnityEngine.Random.Range(1, 20);
        SetValue(v);
    }

    public void SetValue(float v)
    {
        this.value = v;
        this.bpValue = Mathf.FloorToInt(this.value) + this.bpA;
    }

    public void AddValue(float delta)
    {
        float v = GetValue();
        SetValue(v + delta);
    }

    public void MultiValue(float delta)
    {
        float v = GetValue();
        SetValue(v * delta);
    }

    public void DivisionValue(float delta)
    {
        float v = GetValue();
        SetValue(v / delta);
    }

    public void VerifyValue()
    {
        // Only the integer part is checked: 2.7 with bpA 500 stores 502, so a change to the
        // fraction alone still passes.
        if (Mathf.FloorToInt(this.value) + this.bpA != this.bpValue)
        {
            GameManager.Cheat0Quit();
        }
    }

    public float GetValue()
    {
        VerifyValue();
        return this.value;
    }
}
