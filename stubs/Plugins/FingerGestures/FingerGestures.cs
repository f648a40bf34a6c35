// Stand-in for FingerGestures: the global touch filter, the gesture types the game's OnTap handler takes, and ScreenRaycaster.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

    public static GlobalTouchFilterDelegate GlobalTouchFilter;
}

public abstract class Gesture
{
    // The object the gesture hit (found by a ScreenRaycaster).
    public GameObject Selection { get; set; }
}

public abstract class DiscreteGesture : Gesture
{
}

public class TapGesture : DiscreteGesture
{
}

public class ScreenRaycaster : MonoBehaviour
{
}

// A tap recognizer on the object that takes the taps (with its ScreenRaycaster): a tap whose ray hits a collider sends
// "OnTap" to the recognizer's object with that collider's object as the Selection. The stand-in draws no screen, so a
// tap names the object it lands on (the player's click on an object that no UI element takes).
public class TapRecognizer : MonoBehaviour
{
    public string EventMessageName = "OnTap";

    // A tap on the object; false when the tap hits no collider or no recognizer takes it.
    public static bool Tap(GameObject target)
    {
        Collider hit = target != null ? target.GetComponentInParent<Collider>() : null;
        if (hit == null || !hit.enabled)
            return false;
        bool taken = false;
        foreach (TapRecognizer r in FindObjectsOfType<TapRecognizer>())
        {
            if (!r.isActiveAndEnabled)
                continue;
            r.SendMessage(r.EventMessageName, new TapGesture { Selection = hit.gameObject }, SendMessageOptions.DontRequireReceiver);
            taken = true;
        }
        return taken;
    }
}
