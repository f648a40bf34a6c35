// Stand-in for the Bugly crash-report agent (BuglyAgent): nothing is reported; each call is logged.
using UnityEngine;

public sealed class BuglyAgent
{
    public static void ConfigDebugMode(bool enable)
    {
        Debug.Log("BuglyAgent: debug mode " + enable);
    }

    public static void InitWithAppId(string appId)
    {
        Debug.Log("BuglyAgent: init " + appId + " (no reports are sent)");
    }

    public static void EnableExceptionHandler()
    {
        Debug.Log("BuglyAgent: exception handler enabled (no reports are sent)");
    }
}
