/*
 * Camera placement settings (distance, height, rotation angle, leader height, damping, duration)
 * plus the CamOwner that set them. A value of -1 marks a field as not set; Init restores that
 * state and HasValue tests for it. Settings can be copied between instances, flattened to and
 * parsed from a comma-separated string, or overwritten by the Default* presets for start line,
 * finish line, look-back, scene and boss shots.
 */
using System;
using UnityEngine;
using System.Globalization;

[Serializable]
public class CameraInfo
{
    [HideInInspector]
    public CamOwner camOwner;

    /// <summary>
    /// -1 means not set. The damping fields default to 2 and 3 instead and are never treated as
    /// unset.
    /// </summary>
    public float distance = -1;
    public float height = -1;
    public float rotateAngle = -1;
    public float leaderHeight = -1;
    public float minDTP = -1;
    public float moveDamping = 2;
    public float rotationDamping = 3;
    public float duration = -1;
    public void Init()
    {
        distance = -1;
        height = -1;
        rotateAngle = -1;
        leaderHeight = -1;
        minDTP = -1;
        moveDamping = 2;
        rotationDamping = 3;
        duration = -1;
        camOwner = CamOwner.WayPoint;
    }

    /// <summary>
    /// Copies all eight numbers and the owner, so the target ends up with the same settings as src.
    /// </summary>
    public void CopyCameraInfo(CameraInfo src)
    {
       
        distance = src.distance;
        height = src.height;
        rotateAngle = src.rotateAngle;
        leaderHeight = src.leaderHeight;
        minDTP = src.minDTP;
        moveDamping = src.moveDamping;
        rotationDamping = src.rotationDamping;
        duration = src.duration;
        camOwner = src.camOwner;
    }

    /// <summary>
    /// Emits the eight numbers in the same order InitWithString reads them; camOwner is not part of
    /// the string.
    /// </summary>
    public override string ToString()
    {
        string str = this.distance + "," + this.height + "," + this.rotateAngle + "," +
            this.leaderHeight + "," + this.minDTP + "," + this.moveDamping + "," + this.rotationDamping + "," +
            this.duration;
        return str;
    }


    /// <summary>
    /// A null or empty string leaves every field unchanged. Otherwise indexes 0 to 7 are read
    /// directly, so at least eight fields are needed. Each is parsed with the invariant culture,
    /// where a period is the decimal separator, and camOwner is not touched.
    /// </summary>
    public void InitWithString(string s)
    {
        if (s == null || s.Length == 0)
        {
            return;
        }
        string[] ss = s.Split(',');
        distance = Single.Parse(ss[0], CultureInfo.InvariantCulture);
        height = Single.Parse(ss[1], CultureInfo.InvariantCulture);
        rotateAngle = Single.Parse(ss[2], CultureInfo.InvariantCulture);
        leaderHeight = Single.Parse(ss[3], CultureInfo.InvariantCulture);
        minDTP = Single.Parse(ss[4], CultureInfo.InvariantCulture);
        moveDamping = Single.Parse(ss[5], CultureInfo.InvariantCulture);
        rotationDamping = Single.Parse(ss[6], CultureInfo.InvariantCulture);
        duration = Single.Parse(ss[7], CultureInfo.InvariantCulture);
      
    }

    /// <summary>
    /// Only distance, height and rotateAngle count, so an instance that differs from Init only in
    /// damping or duration still reports no value.
    /// </summary>
    public bool HasValue()
    {
        return distance != -1 || height != -1 || rotateAngle != -1;
    }
   
    
    /// <summary>
    /// Presets write only some fields and keep the rest as they were; here distance keeps any
    /// earlier value. Call Init first to apply a preset over the unset defaults.
    /// </summary>
    public void DefaultCurve()
    {
        rotateAngle = 0;
        height = 0;
        camOwner = CamOwner.Curve;
    }

    public void DefaultFinishLine(bool isPlatform)
    {
        distance = 1;
        height = 0;
        if (isPlatform)
        {
            rotateAngle = 0;
        }
        else
        {
            rotateAngle = -180;

        }
        camOwner = CamOwner.FinishLine;
    
    }
    public void DefaultBackFinishLine(bool isPlatform)
    {
        if (isPlatform)
        {
            distance = 1;
        }
        else
        {
           distance = 3;
        }
        height = 0;
        rotateAngle = 0;
        camOwner = CamOwner.FinishLine;
    }
    public void DefaultStartLine1()
    {
        rotateAngle = 0;//Step 1
        camOwner = CamOwner.StartLine;
    }
    public void DefaultStartLine2()
    {
        distance = 2;
        // The float Range includes both ends, so height lies between -0.6 and -0.3. The int
        // overload used for the angle excludes its upper bound, giving -150 to -121.
        height = UnityEngine.Random.Range(-0.6f, -0.3f);
        rotateAngle = UnityEngine.Random.Range(-150, -120);//Step 2
        camOwner = CamOwner.StartLine;
    }
    public void DefaultLookback()
    {
        rotateAngle = 180;
        distance = 1;
        camOwner = CamOwner.Lookback;
    }

    public void DefaultSceneShow()
    {
        rotateAngle = -90;
        distance = 3;
        height = 0;
        camOwner = CamOwner.SceneShow;
    }

    public void DefaultSceneFall()
    {
        rotateAngle = 270;
        distance = 2;
        height = -1;
        moveDamping = 1f;
        rotationDamping = 1f;
        camOwner = CamOwner.SceneFall;
    }

    /// <summary>
    /// Reuses CamOwner.FinishLine and sets damping to 0.5, slower than the default 2 and 3.
    /// </summary>
    public void DefaultShowDead()
    {
        rotateAngle = 0;
        distance = 0.7f;
        moveDamping = 0.5f;
        rotationDamping = 0.5f;
        camOwner = CamOwner.FinishLine;
    }
    public void DefaultBossAttack()
    {
        rotateAngle = 0;
        this.camOwner = CamOwner.BossAttack;
    }
}
