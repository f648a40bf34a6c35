/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class UIRule_Rank : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

}
