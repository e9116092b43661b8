using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the time left on its label as minutes and seconds, counting down to zero or until Stop.
/// </summary>
public class CountDown : MonoBehaviour {
	public Text m_Label;

	private float mTimeLeft;
	private bool mRunning;

	public void Begin (float pSeconds) {
		mTimeLeft = Mathf.Max(0f, pSeconds);
		mRunning = true;
		ShowTimeLeft();
	}

	public void Stop () {
		mRunning = false;
	}

	void Update () {
		if (!mRunning) {
			return;
		}
		mTimeLeft -= Time.deltaTime;
		if (mTimeLeft <= 0f) {
			mTimeLeft = 0f;
			mRunning = false;
		}
		ShowTimeLeft();
	}

	private void ShowTimeLeft () {
		int seconds = Mathf.CeilToInt(mTimeLeft);
		m_Label.text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
	}
}
