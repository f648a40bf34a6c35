/*
 * Billboards a sign toward the main camera around the vertical axis only. It picks one of four
 * sign images by shifting the texture offset in steps of one eighth. It despawns itself to the
 * pool three seconds after a race player leaves its trigger.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class TrafficSigns : MonoBehaviour {
	public MeshRenderer signRenderer;
	Material _signMat;
	private void Awake() {
		// Renderer.material returns a per-instance material, so changing the offset here does not
		// affect other signs that share the asset.
		_signMat = signRenderer.material;
	}
	
	private void Update() {
		Vector3 targetDir = Camera.main.transform.position - transform.position;
		// Dropping the height difference keeps the sign upright instead of tilting it toward the
		// camera.
		targetDir.y = 0.0f;
		Quaternion newRotation = Quaternion.LookRotation (targetDir);
		transform.rotation = newRotation;
	}
	
	void Show(int signType) {
		//no.1, 2, 3 and 4
		if (signType == 1) {
            _signMat.SetTextureOffset ("_MainTex", new Vector2 (0, 0));
		} else if (signType == 2) {
			_signMat.SetTextureOffset ("_MainTex", new Vector2 (1.0f/8, -1.0f/8));
		} else if (signType == 3) {
			_signMat.SetTextureOffset ("_MainTex", new Vector2 (0, -1.0f / 8));
		} else if (signType == 4) {
			_signMat.SetTextureOffset ("_MainTex", new Vector2 (1.0f/8, 0));
		}
	}
	
	//when playercontroller pass through
	private void OnTriggerExit(Collider other) {
		if (other.gameObject.CompareTag (DalsarexConstant.TAG_RACE_PLAYER)) {
			StartCoroutine(HideCoroutine());
		}
	}
	
	IEnumerator HideCoroutine() {
		yield return new WaitForSeconds(3.0f);
		PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Despawn(transform);
	}
	 
}
