/*
 * Component with a single private Camera field and no behaviour of its own.
 */
using UnityEngine;

public class Camera3DFollow : MonoBehaviour {

    Camera cmr2d;
}
