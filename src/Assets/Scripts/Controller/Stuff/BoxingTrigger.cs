/*
 * Forwards every trigger entry on this collider to boxingModel.DoTrigger, so boxingModel must be
 * assigned.
 */
using UnityEngine;

public class BoxingTrigger : MonoBehaviour
{
    public BoxingModel boxingModel;

    public BoxingTrigger()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        boxingModel.DoTrigger(other);
    }
}
