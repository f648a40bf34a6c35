/*
 * Holds an image name and two flags for the inspector; Start has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;
public class UILanguageImg : MonoBehaviour
{
    public string imgName;
    public bool nativeSize;
    public bool festivalValid;

    // Use this for initialization
    void Start () 
    {
	}
}
