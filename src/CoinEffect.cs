using UnityEngine;

/// <summary>
/// A pooled coin pick-up effect: plays its particles where the coin was, then goes back to the
/// pool once m_Duration has passed.
/// </summary>
public class CoinEffect : ReturnableObject {
	public float m_Duration = 1f;

	public void ShowCollidingEffect (Vector3 pPosition) {
		transform.position = pPosition;
		GetComponent<ParticleSystem>().Play();
		Invoke("Finish", m_Duration);
	}

	private void Finish () {
		GetComponent<ParticleSystem>().Stop();
		GameMgr.Inst.ObjectPool.Recycle(this);
	}
}
