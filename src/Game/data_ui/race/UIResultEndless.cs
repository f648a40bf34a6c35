/*
 * Switches the endless-mode result screen between three detail views and keeps at most one of them
 * active. Calls are forwarded to the component on the shown view, and each view's components are
 * fetched from its GameObject. Awake hides all three views and caches the components. HideAll
 * fetches detail3 again if it is still missing.
 */
using UnityEngine;

public class UIResultEndless : MonoBehaviour
{
    public GameObject mask;
    public GameObject detail1Go;
    public GameObject detail3Go;
    public GameObject detail5Go;

    private UIResultEndlessDetail1 detail1;
    private UIResultEndlessDetail3 detail3;
    private UIResultEndlessDetail5 detail5;

    // Use this for initialization
    void Awake()
    {
        detail1Go.SetActive(false);
        detail3Go.SetActive(false);
        detail5Go.SetActive(false);
        detail1 = detail1Go.GetComponent<UIResultEndlessDetail1>();
        if (detail3==null)
        {
            detail3 = detail3Go.GetComponent<UIResultEndlessDetail3>();
        }
        detail5 = detail5Go.GetComponent<UIResultEndlessDetail5>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void HideAll()
    {
        // Covers a call to HideAll before Awake has cached detail3.
        if (detail3 == null)
        {
            detail3 = detail3Go.GetComponent<UIResultEndlessDetail3>();
        }
        // The box is closed before its view is deactivated; ShowDetail5 does the same.
        detail3.HideBox();
        detail1Go.SetActive(false);
        detail3Go.SetActive(false);
        detail5Go.SetActive(false);
    }

    public void ShowDetail1()
    {
        // Each Show method turns the mask on; HideAll leaves the mask unchanged.
        mask.SetActive(true);
        detail1Go.SetActive(true);
        detail3Go.SetActive(false);
        detail5Go.SetActive(false);
        detail1.StartShowResult();
    }

    public void UpdatePrice()
    {
        detail1.UpdatePrice();
    }

    public void ShowDetail3()
    {
        mask.SetActive(true);

        detail1Go.SetActive(false);
        detail3Go.SetActive(true);
        detail5Go.SetActive(false);
        detail3.StartShowResult();
    }

    public void ShowDetail5()
    {
        mask.SetActive(true);
        detail3.HideBox();
        detail1Go.SetActive(false);
        detail3Go.SetActive(false);
        detail5Go.SetActive(true);
        detail5.StartShowResult();
    }
}
