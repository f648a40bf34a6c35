/*
 * Two public methods whose bodies are empty; calling either has no effect.
 */
using UnityEngine;

public class uGUITextrue : MonoBehaviour
{
    public void TextruePacker()
    {

    }

    public void TextrueHomeland()
    {

    }
}
