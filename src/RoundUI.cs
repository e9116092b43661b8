/*
 * Shows the in-round score, distance and coin labels and runs a small pause/resume state machine.
 * Pause shows the pause button. Resume switches to Countdown, where Update calls
 * PlayCountdownAnimation each frame until the count reaches zero; the panel then returns to Normal
 * and calls GameMgr.Inst.Resume.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundUI : GameUIPanel {

	const int 	COUNTDOWN_COUNT = 3;
	const float 	COUNTDOWN_INTERVAL = 0.5f;
	const string 	PAUSED_TEXT_KEY = "Paused";

	enum StateStatus
	{
		Normal = 1,
		Paused,
		Countdown
	}

	StateStatus mState = StateStatus.Normal;

	Animator mScoreAnimator;

	float 			mTimeElapsed = 0f;
	/// <summary>
	/// Number currently displayed during Countdown; SetState resets it to COUNTDOWN_COUNT on every
	/// state change.
	/// </summary>
	int				mCountDown = COUNTDOWN_COUNT;

	public Text     m_ScoreUI;
	public Text     m_DistanceUI;
	public Text     m_CoinText;
	public Text 	m_CountdownText;
	public Button   m_PauseButton;

	Animator ScoreAnimator
	{
		get
		{
			// Fetched on first use and cached; m_ScoreUI must carry an Animator.
			if (mScoreAnimator == null)
			{
				mScoreAnimator = m_ScoreUI.GetComponent<Animator>();
			}
			return mScoreAnimator;
		}
	}

	protected override void OnShow()
	{
		SetScore(RoundData.Inst.Score.ToString());
		SetCoin(GameData.Inst.Coins.ToString());

		// Forcing Normal hides both the countdown and the pause button, so a panel left paused
		// starts fresh.
		SetState(StateStatus.Normal);
		mCountDown = COUNTDOWN_COUNT;

		base.OnShow();
	}

	#region Setters
	public void SetScore(string pScoreText)
	{
		m_ScoreUI.text = pScoreText;
		// Every score update fires the "Score" trigger, including the one made from OnShow.
		ScoreAnimator.SetTrigger("Score");
	}

	public void SetCoin(string pCoinText)
	{
		m_CoinText.text = pCoinText;
	}

	public void SetDistance(string pDistanceText)
	{
		m_DistanceUI.text = pDistanceText;
	}
	#endregion

	#region Button Events
	public void Pause()
	{
		SetState(StateStatus.Paused);
	}

	public void Resume()
	{
		AudioMgr.Inst.PlayButtonAudio();

		SetState(StateStatus.Countdown);
	}

	public void ShowPauseButton()
	{
		m_PauseButton.gameObject.SetActive (true);
	}

	public void HidePauseButton()
	{
		m_PauseButton.gameObject.SetActive (false);
	}

	public void ShowCountdown()
	{
		m_CountdownText.text = mCountDown.ToString ();
		m_CountdownText.gameObject.SetActive (true);
	}

	public void HideCountdown()
	{
		m_CountdownText.gameObject.SetActive (false);
	}
	#endregion

	#region Helpers
	private void SetState(StateStatus pState)
	{
		mState = pState;
		mTimeElapsed = 0f;
		mCountDown = COUNTDOWN_COUNT;

		if (mState == StateStatus.Paused)
		{
			HideCountdown ();
			ShowPauseButton ();
		}
		else if (mState == StateStatus.Countdown)
		{
			HidePauseButton ();
			ShowCountdown ();
		}
		else if (mState == StateStatus.Normal) {
			HideCountdown ();
			HidePauseButton ();
		}
	}

	private void PlayCountdownAnimation()
	{
		// Unscaled time keeps the countdown running regardless of Time.timeScale.
		mTimeElapsed += Time.unscaledDeltaTime;
		if (mTimeElapsed >= COUNTDOWN_INTERVAL)
		{
			// Subtracting the interval instead of zeroing keeps the overshoot, so frame timing
			// does not stretch the count. Traced: 3 shows at start, 2 at 0.5 s, 1 at 1.0 s, and at
			// 1.5 s the count hits 0 and the game resumes in the same frame.
			mTimeElapsed -= COUNTDOWN_INTERVAL;
			mCountDown--;
			m_CountdownText.text = mCountDown.ToString ();
		}
		
		if (mCountDown <= 0)
		{
			SetState(StateStatus.Normal);
			GameMgr.Inst.Resume();
			mCountDown = COUNTDOWN_COUNT;
		}
	}
	#endregion

	#region Unity API
	void Update()
	{
		if (mState == StateStatus.Countdown)
		{
			PlayCountdownAnimation();
		}
	}
	#endregion
}
