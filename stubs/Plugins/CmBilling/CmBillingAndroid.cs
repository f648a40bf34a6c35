// Stand-in for the China Mobile billing SDK's Unity bridge (CmBillingAndroid): no payment is ever made here.
using UnityEngine;

public class CmBillingAndroid
{
    // The result code sent back to the callback: 1 paid, 2 failed, 3 cancelled (the SDK's codes).
    // Always "failed" unless a test sets it; the game never does.
    public static int ResultCode = 2;

    private static readonly CmBillingAndroid _instance = new CmBillingAndroid();

    public static CmBillingAndroid Instance { get { return _instance; } }

    // Answers as the SDK does: the result code as text, sent to callbackMethod on the named GameObject.
    public void DoBilling(bool isRepeated, bool useSms, string billingIndex, string cpparam, string gameObject, string callbackMethod)
    {
        Debug.Log("CmBillingAndroid: billing " + billingIndex + " -> result " + ResultCode);
        GameObject receiver = GameObject.Find(gameObject);
        if (receiver != null) receiver.SendMessage(callbackMethod, ResultCode.ToString());
    }
}
