using UnityEngine;

/// <summary>
/// A button's small idle motion: between Begin and Stop it bobs up and down around the place it
/// had when first used, to which ResetPos puts it back.
/// </summary>
public class ButtonAnimator : MonoBehaviour {
	public float m_Amplitude = 4f;
	public float m_Period = 1.2f;

	private Vector3 mStartPos;
	private bool mHasStartPos;
	private bool mPlaying;
	private float mTime;

	public void Begin () {
		SaveStartPos();
		mPlaying = true;
		mTime = 0f;
	}

	public void Stop () {
		mPlaying = false;
	}

	public void ResetPos () {
		SaveStartPos();
		transform.localPosition = mStartPos;
	}

	void Update () {
		if (!mPlaying) {
			return;
		}
		mTime += Time.deltaTime;
		Vector3 pos = mStartPos;
		pos.y += m_Amplitude * Mathf.Sin(mTime * 2f * Mathf.PI / m_Period);
		transform.localPosition = pos;
	}

	private void SaveStartPos () {
		if (!mHasStartPos) {
			mStartPos = transform.localPosition;
			mHasStartPos = true;
		}
	}
}
