/*
 * Plain record of a racer's waypoint loop, current waypoint index and distance past the previous
 * waypoint.
 */
using UnityEngine;

public class RaceRankInfo {
	public int wpLoop;
	public int currentWpIndex;
	public float distanceToPrevWp;
}
