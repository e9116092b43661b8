/*
 * Holds the normal and fireball trails behind a static instance set in Awake. SetTrail activates
 * exactly one of them.
 */
using UnityEngine;

public class TrailMgr : MonoBehaviour {
	public ParticleSystem m_NormalTrail;
	public ParticleSystem m_FireBallTrail;

	private static TrailMgr _inst;
	public static TrailMgr Inst {
		get {
			return _inst;
		}
	}

	void Awake () {
		_inst = this;
	}

	public void SetTrail (bool pIsFireBall) {
		m_NormalTrail.gameObject.SetActive (!pIsFireBall);
		m_FireBallTrail.gameObject.SetActive (pIsFireBall);
	}

	/// <summary>
	/// Show and hide only play or stop the fireball trail.
	/// </summary>
	public void ShowTrail () {
		m_FireBallTrail.Play ();
	}

	public void HideTrail () {
		m_FireBallTrail.Stop ();
	}
}
