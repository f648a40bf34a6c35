/*
 * Pairs a spline key's position with its start index.
 */
using UnityEngine;

public class SplineKeyInfo {
	public Vector3 position;
	public int startIndex; // 起点编号
}
