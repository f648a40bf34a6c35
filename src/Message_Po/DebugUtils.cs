using UnityEngine;

public class DebugUtils
{
    // A formatted warning line in the log.
    public static void WLog(string format, params object[] args)
    {
        Debug.LogWarning(string.Format(format, args));
    }
}
