/*
 * Provides an obstacle-trigger entry point for other race code; BeginObstacleTrigger has an empty
 * body.
 */
using UnityEngine;
using DG.Tweening;

public class UIObstacleTriggerModule : MonoBehaviour {

    public void BeginObstacleTrigger() {
        
    }
}
