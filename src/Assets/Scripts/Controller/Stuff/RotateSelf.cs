// Turns its object about its own axes every frame while enabled.
using UnityEngine;

public class RotateSelf : MonoBehaviour
{
    public Vector3 speed = new Vector3(0f, 180f, 0f);   // degrees per second

    void Update()
    {
        // Multiplied by deltaTime so speed is per second, not per frame.
        transform.Rotate(speed * Time.deltaTime);
    }
}
