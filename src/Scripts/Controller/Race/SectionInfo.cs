/*
 * Tracks one obstacle section: the key index where it starts, its index, a point count that starts
 * at 1 and grows by one per IteratorLth call, and a points array set and returned as the same
 * reference.
 */
using UnityEngine;

public class SectionInfo {
	private int startKeyIndex = 0;
	/// <summary>
	/// The end index of the start point.
	/// </summary>
	private int pointLength = 0;

	private int sectionIndex = 0;

	private DataObstacleSection[] sectionPoints = null;

	public SectionInfo (int key, int sectionIndex) {
		startKeyIndex = key;
		this.sectionIndex = sectionIndex;
		pointLength = 1;  
	}

	public int SectionIndex {
		get {
			return sectionIndex;
		}
	}

	public int PointLength {
		get {
			return pointLength;
		}
	}

	public int StartKeyIndex {
		get {
			return startKeyIndex;
		}
	}

	public DataObstacleSection[] GetPoints () {
		return sectionPoints;
	}

	public void SetSectionPoints (DataObstacleSection[] points) {
		sectionPoints = points;
	}

	public void IteratorLth () {
		pointLength++;
	}
}
