/*
 * Wraps a Button, the Image that shows it and a SingleUIResponse. Enable and disable keep these
 * three in step. Show and hide switch the object itself. SetImage loads a new picture into the
 * Image found during Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIButtonImage : MonoBehaviour
{
    UnityEngine.UI.Button button;
    UnityEngine.UI.Image image;
    [HideInInspector]
    public SingleUIResponse uiResponse;
   

    void Awake()
    {
        Initialize();
    }

    // Use this for initialization
    public void Initialize()
    {
        button = gameObject.GetComponent<Button>();

        if (transform.childCount > 0)
        {
            // The first child's Image is preferred. If the child has none, or there are no
            // children, the Image on this object is used.
            image = transform.GetChild(0).GetComponent<Image>();
        }

        if (!image)
        {
            image = GetComponent<Image>();
        }
        
        // uiResponse is public but hidden in the inspector; a reference set in code is kept, and
        // otherwise the one on this object is found.
        if(uiResponse == null)
        {
            uiResponse = transform.GetComponent<SingleUIResponse>();
        }
    }

    public void AddEvent(UnityAction action, UnityEngine.EventSystems.EventTriggerType tType = UnityEngine.EventSystems.EventTriggerType.PointerClick)
    {
        if (uiResponse == null)
        {
            uiResponse = transform.GetComponent<SingleUIResponse>();
        }

        uiResponse.AddEvent(action, tType);
    }

    public void EnableButton()
    {
        // Does nothing while the button is already interactable, so the image colour and response
        // are left as they are.
        if(!button.interactable)
        {
            button.interactable = true;
            image.color = UnityEngine.Color.white;

            uiResponse.enabled = true;
        }
    }

    public void DisableButton()
    {
        button.interactable = false;
        // The tint comes from the button's own colour block; the response is switched off so its
        // events stop.
        image.color = button.colors.disabledColor;
        uiResponse.enabled = false;
    }

    public void HideButton()
    {
        if(gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reports only this object's own active flag; it reads true even when a parent is inactive.
    /// </summary>
    public bool IsButtonActive
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    public void ShowButton()
    {
        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void SetImage(string imgName)
    {
        //当前nameSuffix沿用这种!!!
        uGUIPlayTool.LoadTextruePrefab(imgName, image, true);
    }
}
