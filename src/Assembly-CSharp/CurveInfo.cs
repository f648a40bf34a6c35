/*
 * Settings for one curve section: flags that switch a quick-time event and its UI on or off, a
 * perfect point with perfect and good tolerances, a slide damping value and the curve direction.
 * The settings round-trip through a nine-field comma-separated string, and the two hit windows are
 * returned as ranges.
 */
using System;
using UnityEngine;
using System.Globalization;

[Serializable]
public class CurveInfo
{
    public bool curveQTEUIOn;
    public bool curveQTEUIOff;
    public bool curveQTEOn;
    public bool curveQTEOff;
    public int perfectPoint;
    public int perfectDiff;
    public int goodDiff;
    public float slideDamp;
    public CurveDirection curveDirection;


    public void Init()
    {
        curveQTEUIOn = false;
        curveQTEUIOff = false;
        curveQTEOn = false;
        curveQTEOff = false;
        perfectPoint = 0;
        perfectDiff = 0;
        goodDiff = 0;
        slideDamp = 0;
        curveDirection = CurveDirection.None;
    }
    public void CopyCurve(CurveInfo src)
    {
        curveQTEUIOn = src.curveQTEUIOn;
        curveQTEUIOff = src.curveQTEUIOff;
        curveQTEOn = src.curveQTEOn;
        curveQTEOff = src.curveQTEOff;
        perfectPoint = src.perfectPoint;
        perfectDiff = src.perfectDiff;
        goodDiff = src.goodDiff;
        slideDamp = src.slideDamp;
        curveDirection = src.curveDirection;
    }

    /// <summary>
    /// Bools print as True or False, which Boolean.Parse reads back. The direction is written as
    /// its integer value so InitWithString can cast it back.
    /// </summary>
    public override string ToString()
    {
        string str = this.curveQTEUIOn + "," + this.curveQTEUIOff + "," + this.curveQTEOn + "," +
            this.curveQTEOff + "," + this.perfectPoint + "," + this.perfectDiff + "," + this.goodDiff + "," +
            this.slideDamp + "," + (int)this.curveDirection;
        return str;
    }

    /// <summary>
    /// Null or empty input keeps the current values; otherwise nine fields are required, in the
    /// order ToString writes them.
    /// </summary>
    public void InitWithString(string s)
    {
        if (s == null || s.Length == 0)
        {
            return;
        }
        string[] ss = s.Split(',');
        curveQTEUIOn = Boolean.Parse(ss[0]);
        curveQTEUIOff = Boolean.Parse(ss[1]);
        curveQTEOn = Boolean.Parse(ss[2]);
        curveQTEOff = Boolean.Parse(ss[3]);
        perfectPoint = Int32.Parse(ss[4]);
        perfectDiff = Int32.Parse(ss[5]);
        goodDiff = Int32.Parse(ss[6]);
        slideDamp = Single.Parse(ss[7], CultureInfo.InvariantCulture);
        curveDirection = (CurveDirection)(Int32.Parse(ss[8]));
    }

    /// <summary>
    /// Returns (min, max) = perfectPoint minus and plus goodDiff. For example, perfectPoint 50 with
    /// goodDiff 10 gives (40, 60).
    /// </summary>
    public Vector2 GetGoodRange()
    {
        return new Vector2(perfectPoint - goodDiff, perfectPoint + goodDiff);
    }
    /// <summary>
    /// Same shape using perfectDiff; perfectDiff 3 around 50 gives (47, 53).
    /// </summary>
    public Vector2 GetPerfectRange()
    {
        return new Vector2(perfectPoint - perfectDiff, perfectPoint + perfectDiff);
    }
}
