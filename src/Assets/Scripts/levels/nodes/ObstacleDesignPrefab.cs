using UnityEngine;
using System.Security;


/// <summary>
/// Empty marker component with no state or behaviour.
/// </summary>
public class ObstacleDesignPrefab : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
