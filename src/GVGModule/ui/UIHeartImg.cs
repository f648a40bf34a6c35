/*
 * Deactivates its own GameObject when FinishAnimation is called.
 */
using UnityEngine;

public class UIHeartImg : MonoBehaviour 
{

	void FinishAnimation()
	{
		this.gameObject.SetActive(false);
	}
}
