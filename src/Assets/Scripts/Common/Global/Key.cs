/*
 * Key slots: None zero, five keys one to five, Count six.
 */
using UnityEngine;

public enum KeyOrder {
	None,
	StartKey,
	JumpKey,
	NitroKey,
	LeftKey,
	RightKey,
	Count
}
