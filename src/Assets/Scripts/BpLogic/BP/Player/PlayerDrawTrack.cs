/*
 * Leaves a trail of prefab cubes behind this object. Start makes an empty root object to hold them
 * and drops the first cube at the start position. Update then drops another cube, facing the
 * object's current forward, each time the object has moved at least cubeDistance from the last
 * cube.
 */
using UnityEngine;
using System;

public class PlayerDrawTrack : MonoBehaviour {
	private GameObject trackCubeRoot;
	private Vector3 lastPos;
	public float cubeDistance = 0.5f;
	// Use this for initialization
	void Start () {
		trackCubeRoot = new GameObject();
		trackCubeRoot.name = "TrackCubeRoot_" + transform.name;
		lastPos = this.transform.position;
		DrawTrackCube1();
	}
	
	private void DrawTrackCube1(){
		UnityEngine.Object prefab = Resources.Load("PlayerTrackCube");
		GameObject cubeGo = GameObject.Instantiate(prefab) as GameObject;
		cubeGo.transform.parent = trackCubeRoot.transform;
		cubeGo.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
		cubeGo.transform.forward = this.transform.forward;
	}
	private void DrawTrackCube(Vector3 pos){
		UnityEngine.Object prefab = Resources.Load("PlayerTrackCube");
		GameObject cubeGo = GameObject.Instantiate(prefab) as GameObject;
		cubeGo.transform.parent = trackCubeRoot.transform;
		cubeGo.transform.position = pos;
		cubeGo.transform.forward = this.transform.forward;
	}
	// Update is called once per frame
	void Update () {
		// The distance is measured from the last cube, not the last frame. With cubeDistance 0.5,
		// moves of 0.3 and then 0.3 drop one cube at 0.6 and reset lastPos to that spot.
		if(Vector3.Distance(lastPos, this.transform.position) >= cubeDistance){
			lastPos = this.transform.position;
			DrawTrackCube(lastPos);
		}
	}
}
