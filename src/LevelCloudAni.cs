using UnityEngine;

public class LevelCloudAni : MonoBehaviour {

    float widgetDelta;
    float speed = 20;
    // Use this for initialization
    void Awake () {
        widgetDelta = 1130;
	}
	
	// Update is called once per frame
	void Update () {
        // Moves left at 20 units per second. Past -1130 it wraps to +1130, so one cycle takes 113
        // seconds.
        float xpos = transform.localPosition.x - Time.deltaTime * speed;
        if (xpos < -widgetDelta)
        {
            xpos = widgetDelta;
        }
        // The Vector2 sets z to 0.
        transform.localPosition = new Vector2(xpos, transform.localPosition.y);
    }
}
