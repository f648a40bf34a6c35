/*
 * Deactivates the assigned evolute3dGo whenever OnEvoluteEnd is invoked.
 */
using UnityEngine;

public class NitroEvoluteEndAction : MonoBehaviour {

    public GameObject evolute3dGo;

	public void OnEvoluteEnd () {
        evolute3dGo.SetActive(false);
	}
	   
}
