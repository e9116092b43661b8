using UnityEngine;

/// <summary>
/// The one effect shown when a ramp's bonus coin is taken; not pooled, it is moved there and played.
/// </summary>
public class BonusCoinEffect : MonoBehaviour {
	public void ShowCollidingEffect (Vector3 pPosition) {
		transform.position = pPosition;
		GetComponent<ParticleSystem>().Play();
	}
}
