/*
 * Holds an int together with a check copy, value plus bpA, where bpA is random from 1 to 9999.
 * GetValue, AddValue and ToString check the pair and call GameManager.Cheat0Quit if they disagree.
 */
using System;
using UnityEngine;

[Serializable]
public class BpInt
{
    private int value;

    private int bpValue;
    private int bpA;
    private int bpB;
  
    public BpInt(int v)
    {
        this.bpA = UnityEngine.Random.Range(1, 10000);
        this.bpB = UnityEngine.Random.Range(1, 20);
        SetValue(v);
    }

    public void SetValue(int v)
    {
        this.value = v;
        // E.g. 100 with bpA 42 stores 142; on overflow both sides wrap alike in unchecked
        // arithmetic, so the check still holds.
        this.bpValue = this.value + this.bpA;
    }

    public void AddValue(int delta)
    {
        int v = GetValue();
        SetValue(v + delta);
    }

    public void VerifyValue()
    {
        if (this.value + this.bpA != this.bpValue)
        {
            GameManager.Cheat0Quit();
        }
    }

    public int GetValue()
    {
        VerifyValue();
        return this.value;
    }

    public override string ToString()
    {
        return GetValue().ToString();
    }
}
