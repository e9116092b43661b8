/*
 * Drives the end-of-round panel. When shown, it fills the score, best-score and coin labels and
 * plays an entry animation that blocks the buttons. It then hands the buttons to idle
 * ButtonAnimator loops. The lottery button takes its sprite and click behaviour from
 * RoundMgr.Inst.OperationType: it can give coin gifts, open the lottery panel or show ad states.
 * Gift and video-ad callbacks both end in UpdateCoinText(true), which counts the coin label up
 * from the last shown value to GameData.Inst.Coins. mIsPlayingEntryAnimation and
 * mIsPlayingExitAnimation gate clicks, and OnHide resets the exit flag and clears the gift and
 * countdown labels.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TallaFen.Tools.IAP;
using TallaFen.Tools.Shop;

/// <summary>
/// Serializable so the sprite set appears as one group in the Unity Inspector on EndUI. The CN
/// sprites are applied by InitUI only when Localization reports LANGUAGE_CN.
/// </summary>
[System.Serializable]
public class LotteryBtnSprites
{
	public Sprite m_LotterySprite;
	public Sprite m_AdsSprite;
	public Sprite m_AdsFinishedSprite;
	public Sprite m_GiftSprite;
	public Sprite m_TrialSprite;

	public Sprite m_RateSpriteCN;
	public Sprite m_ShareSpriteCN;

	public string ShowAdsText
	{
		// Looked up from Localization on every read, so it follows the current language.
		get { return Localization.GetText("UI_Lottery_Ads"); }
	}
}

public class EndUI : GameUIPanel
{		
	public Text m_ScoreText;
	public Text m_CoinText;
	public Text m_BestScoreText;
	public Text m_BestScoreTextCN;
	public Text m_CoinCountText;
	public Text m_NewRecord;
	public Text m_GiftAdsLabel;
	public Text m_GiftCoinLabel;
	public Text m_CountdownLabel;

	public Image m_LotteryButtonImage;
	public Image m_ShareButtonImage;
	public Image m_RateButtonImage;
	public Image m_NewRecordImageCN;
	public Image m_BestImageCN;

	public GameUIPanel m_StartUIPanel;
	public GameUIPanel m_SwitchPanel;

	public RectTransform m_LotteryPanel;
	public CountDown m_Countdown;
	public ParticleSystem m_GiftEffect;

	public Animator[] m_ButtonAnimators;
	public Animator m_LotteryButtonAnimator;

	public LotteryBtnSprites m_ButtonSprites;

	public float m_EntryAnimationDuration = 1.5f;
	public float m_GiftAnimationDuration = 3.5f;

	/// <summary>
	/// True from OnShow until StartIdleAnimation runs; every click handler returns early while it
	/// is set.
	/// </summary>
	bool mIsPlayingEntryAnimation;
	/// <summary>
	/// Set by StartBtn_OnClick and cleared only in OnHide, so repeated Start clicks during the
	/// half-second switch are ignored.
	/// </summary>
	bool mIsPlayingExitAnimation;
	bool mInited;

	ButtonAnimator[] mButtonIdleAnimators;

	/// <summary>
	/// Coin total last written to m_CoinText; DoUpdateCoinText counts up from this value.
	/// </summary>
	int mCoin = 0;

	#region Button Events
	public void StartBtn_OnClick()
	{
		if(mIsPlayingEntryAnimation) { return; }
		if (mIsPlayingExitAnimation) { return; }
		mIsPlayingExitAnimation = true;

		AudioMgr.Inst.PlayButtonAudio();

		// The switch panel is shown first and this panel hides 0.5 s later, so the transition
		// covers the swap. Hide leads to OnHide, which clears the exit flag.
		m_SwitchPanel.Show(m_StartUIPanel);
		Invoke("Hide", 0.5f);

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_END_START);
	}

	public void RateBtn_OnClick()
	{
		if (mIsPlayingEntryAnimation) { return; }

		AudioMgr.Inst.PlayButtonAudio();

		IxlatorIAPSDK.showRateApp("YOUR_APP_PACKAGE_NAME", "YOUR_APP_STORE_ID");

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_END_RATE);
	}

	//share button
	public void ShareBtn_OnClick()
	{
		if (mIsPlayingEntryAnimation) { return; }

		AudioMgr.Inst.PlayButtonAudio();

		string text = GetShareText(); 
		string imagePathAndName = ScreenShotUtil.CAPTURE_FILE_NAME;
		string appStoreUrl = Shop.Inst.AppID;
		string appName = Shop.Inst.AppName;

		// The screenshot path replaces the default image name.
		imagePathAndName = ScreenShotUtil.GetPicturePath();

		IxlatorIAPSDK.shareApp(text, imagePathAndName, appName, appStoreUrl);

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_END_SHARE);
	}

	public void LotteryButton_OnClick()
	{
		if (mIsPlayingEntryAnimation) { return; }

		AudioMgr.Inst.PlayButtonAudio();

		// Read before OnRoundEnded, which advances RoundMgr to the next operation, so the switch
		// acts on what the button currently shows.
		RoundEndOperationType operationType = RoundMgr.Inst.OperationType;
		//set next ending operation type
		RoundMgr.Inst.OnRoundEnded();

		switch (operationType)
		{
			case RoundEndOperationType.FirstGiftCoin:
				// The first gift passes 500 instead of the default 50. OnGiftBegin only uses it
				// for the "+500" label; the counter itself is read from GameData.
				OnGiftBegin(500);
				break;
			case RoundEndOperationType.GiftCoin:
				OnGiftBegin();
				break;
			case RoundEndOperationType.Lottery:
				JumpToShop();
				// JumpToShop turns off this canvas, and the coin labels are then refreshed without
				// animation.
				UpdateCoinText();
				break;
			case RoundEndOperationType.HeroTrial:
				JumpToShop();
				break;
			case RoundEndOperationType.ShowGiftCountdown:
				// Re-read after OnRoundEnded. A gift starts only if the next operation is now
				// GiftCoin; otherwise the click changes nothing here.
				operationType = RoundMgr.Inst.OperationType;
				if (operationType == RoundEndOperationType.GiftCoin)
				{
					OnGiftBegin();
				}
				break;
			default:
				break;
		}
	}
	#endregion

	public void UpdateCoinText(bool pShowAnimation = false)
	{
		// The counter shows coins against a fixed 500, e.g. 320 coins gives "320/500".
		m_CoinCountText.text = GameData.Inst.Coins + "/" + 500;

		// Unity cannot start a coroutine on an inactive GameObject, hence the check; without the
		// animation the label simply jumps to the new total.
		if (gameObject.activeInHierarchy && pShowAnimation)
		{
			// StartCoroutine runs DoUpdateCoinText up to its first yield right away, while mCoin
			// still holds the old total. The coroutine takes that as its starting value, so mCoin
			// must be updated only after this call.
			StartCoroutine(DoUpdateCoinText());
		}
		mCoin = GameData.Inst.Coins;
		m_CoinText.text = mCoin.ToString();
	}

	public void SetLotteryButton(RoundEndOperationType pOpType)
	{
		// InitUI re-enables the image before calling this, so the cases that disable it last only
		// until the next show.
		switch (pOpType)
		{
			case RoundEndOperationType.FirstGiftCoin:
			case RoundEndOperationType.GiftCoin:
				m_LotteryButtonImage.sprite = m_ButtonSprites.m_GiftSprite;
				break;
			case RoundEndOperationType.ShowGiftCountdown:
			{
				m_LotteryButtonImage.sprite = m_ButtonSprites.m_GiftSprite;
				// Disabled again in OnHide, together with m_Countdown.Stop().
				m_CountdownLabel.enabled = true;
				float time = RoundMgr.Inst.GiftLoopTime;
				m_Countdown.Begin(time);
				break;
			}
			case RoundEndOperationType.Lottery:
				m_LotteryButtonImage.sprite = m_ButtonSprites.m_LotterySprite;
				break;
			case RoundEndOperationType.HeroTrial:
				m_LotteryButtonImage.sprite = m_ButtonSprites.m_TrialSprite;
				break;
			case RoundEndOperationType.ShowVideoAds:
				m_LotteryButtonImage.sprite = m_ButtonSprites.m_AdsSprite;
				m_GiftAdsLabel.text = m_ButtonSprites.ShowAdsText;
				break;
			case RoundEndOperationType.ShowImageAds:
				m_LotteryButtonImage.enabled = false;
				break;
			default:
				m_LotteryButtonImage.enabled = false;
				break;
		}			
	}

	public void JumpToShop()
	{
		// Turns off this panel's canvas, then shows or hides the lottery panel according to
		// GameMgr.Inst.IsLotteryEnabled.
		m_Canvas.gameObject.SetActive(false);
		SetLotteryPanel();
	}

	public void OnVideoAdsFinished(bool pSucceded, int pCoin = 0)
	{
		// Callbacks arriving after the panel is hidden are dropped, so no sprite, sound or effect
		// changes while it is not visible.
		if (!mVisible)
			return;

		if (pSucceded)
		{
			m_LotteryButtonImage.sprite = m_ButtonSprites.m_AdsFinishedSprite;

			AudioMgr.Inst.PlayVideoAdsFinishedAudio();

			m_GiftEffect.Play();
			UpdateCoinText(true);

			m_GiftAdsLabel.text = string.Empty;

			m_GiftCoinLabel.enabled = true;
			m_GiftCoinLabel.text = "+" + pCoin;
		}
		else
		{
			// On a failed ad the lottery panel is hidden; InitUI reactivates it on the next show.
			m_LotteryPanel.gameObject.SetActive(false);
		}
	}

	public void OnGiftBegin(int pCoinIncrement = 50)
	{		
		AudioMgr.Inst.PlayGiftFinishedAudio();

		// Starts the button's "Gift" animation and hides the amount label while it plays.
		// OnGiftFinished enables the label m_GiftAnimationDuration seconds later (3.5 s by
		// default).
		m_LotteryButtonAnimator.SetTrigger("Gift");
		m_GiftCoinLabel.enabled = false;
		m_GiftCoinLabel.text = "+" + pCoinIncrement;
		Invoke("OnGiftFinished", m_GiftAnimationDuration);
	}

	public void OnGiftFinished()
	{
		// The delayed Invoke can land after the panel has closed; this check skips the finish
		// effects in that case.
		if (!mVisible)
			return;

		UpdateCoinText(true);

		m_GiftEffect.Play();

		m_LotteryButtonImage.sprite = m_ButtonSprites.m_AdsFinishedSprite;
		m_LotteryButtonAnimator.SetTrigger("Normal");
		m_GiftCoinLabel.enabled = true;
	}

	#region Override
	protected override void Awake()
	{
		base.Awake();

		// Passing true includes inactive children, so buttons hidden at Awake still get their idle
		// loop.
		mButtonIdleAnimators = GetComponentsInChildren<ButtonAnimator>(true);
	}

	protected override void OnShow()
	{
		base.OnShow();	

		InitUI();

		// Entry sequence: InitUI deactivates the animated buttons, and they are reactivated here
		// with the "closed" trigger. Clicks stay blocked until StartIdleAnimation runs after
		// m_EntryAnimationDuration (1.5 s by default).
		mIsPlayingEntryAnimation = true;

		foreach (var animator in m_ButtonAnimators)
		{
			animator.gameObject.SetActive(true);
			animator.SetTrigger("closed");
		}

		Invoke("StartIdleAnimation", m_EntryAnimationDuration);
	}

	protected override void OnHide()
	{
		// Clearing this flag is what lets the Start button work again the next time the panel
		// shows.
		mIsPlayingExitAnimation = false;

		StopIdleAnimation();

		m_GiftCoinLabel.text = string.Empty;
		m_GiftAdsLabel.text = string.Empty;

		m_CountdownLabel.text = string.Empty;
		m_CountdownLabel.enabled = false;
		m_Countdown.Stop();

		if (m_GiftEffect.isPlaying)
		{
			m_GiftEffect.Stop();
		}
		base.OnHide();
	}
	#endregion

	#region Helper
	private void InitUI()
	{
		m_ScoreText.text = RoundData.Inst.Score.ToString();

		// Re-enabled on every show because SetLotteryButton disables it for the image-ad and
		// default cases.
		m_LotteryButtonImage.enabled = true;

		SetRecordLabels();		
		UpdateCoinText();

		foreach (var animator in m_ButtonAnimators)
		{
			// The GameObjects are turned off but the components are enabled, so OnShow can
			// reactivate them and restart from the "closed" trigger.
			animator.gameObject.SetActive(false);
			animator.enabled = true;
		}

		if(!m_LotteryPanel.gameObject.activeInHierarchy)
			m_LotteryPanel.gameObject.SetActive(true);

		m_LotteryButtonAnimator.SetTrigger("Normal");
		SetLotteryButton(RoundMgr.Inst.OperationType);

		// This only swaps to the CN sprites; no branch restores the default sprites for other
		// languages.
		if (Localization.GetLanguage() == Localization.LANGUAGE_CN)
		{
			if (m_ShareButtonImage.sprite != m_ButtonSprites.m_ShareSpriteCN)
			{
				m_ShareButtonImage.sprite = m_ButtonSprites.m_ShareSpriteCN;
			}
			if (m_RateButtonImage.sprite != m_ButtonSprites.m_RateSpriteCN)
			{
				m_RateButtonImage.sprite = m_ButtonSprites.m_RateSpriteCN;
			}
		}
	}

	private void SetRecordLabels()
	{
		m_NewRecord.enabled = false;
		// The best score is appended directly to the localized prefix, e.g. "Best " and 120 give
		// "Best 120".
		m_BestScoreText.text = Localization.GetText("UI_Best") + GameData.Inst.BestScore.ToString();

		//every game language
		if (string.IsNullOrEmpty(m_NewRecord.text))
		{
			// Text already on the label, such as text set in the scene, is kept; only an empty
			// label gets the localized "UI_NewBest" string.
			m_NewRecord.text = Localization.GetText("UI_NewBest");
		}

		if (RoundData.Inst.IsNewRecord)
		{
			m_NewRecord.enabled = true;      
		}
		else
		{
			m_NewRecord.enabled = false; 
		}	
	}
		
	private void SetLotteryPanel()
	{
		if (GameMgr.Inst.IsLotteryEnabled)
		{
			m_LotteryPanel.gameObject.SetActive(true);
		}
		else
		{
			m_LotteryPanel.gameObject.SetActive(false);
		}		
	}

	private void StartIdleAnimation()
	{
		// Clicks are unblocked and the entry Animators are disabled before the idle loops begin.
		// StopIdleAnimation re-enables the Animators for the next entry.
		mIsPlayingEntryAnimation = false;

		foreach (var animator in m_ButtonAnimators)
		{
			animator.enabled = false;
		}	

		// Idle loops start only if the base panel object is still active, since the panel may have
		// been hidden during the entry delay.
		if (this.Panel.gameObject.activeInHierarchy)
		{
			foreach (var btn in mButtonIdleAnimators)
			{
				btn.Begin();
			}
		}
	}
	private void StopIdleAnimation()
	{
		foreach (var animator in m_ButtonAnimators)
		{
			animator.enabled = true;
		}

		// Queries the children again, including inactive ones, and stops each ButtonAnimator
		// found.
		var animators = GetComponentsInChildren<ButtonAnimator>(true);
		foreach (var animator in animators)
		{
			animator.Stop();
		}
	}

	#endregion

	#region Coroutine

	private IEnumerator DoUpdateCoinText()
	{
		int newCoinCount = GameData.Inst.Coins;
		// If the coins stayed the same or dropped, nothing animates and the label is left to
		// UpdateCoinText.
		if (newCoinCount > mCoin)
		{
			// The step is a tenth of the gain, at least 1. From 100 to 153 the step is 5, so the
			// label shows 105 through 150 and then 155, clamped to 153, one step every 0.1 s. A
			// gain of 7 gives step 1 and seven ticks.
			int increment = (int)((newCoinCount - mCoin) * 0.1f);
			increment = increment < 1 ? 1 : increment;
			int coin = mCoin;
			while (coin < newCoinCount)
			{
				coin += increment;
				if (coin > newCoinCount)
				{
					coin = newCoinCount;
				}

				m_CoinText.text = coin.ToString();

				//while increasing
				yield return new WaitForSeconds(0.1f);
			}
		}


	}
	#endregion

	#region Helpers
	private string GetShareText()
	{
		string text = Localization.GetText("Text_Share");
		// Every "**" in the localized "Text_Share" string is replaced by the round score; text
		// without "**" is returned unchanged.
		text = text.Replace("**", RoundData.Inst.Score.ToString());
		return text;
	}
	#endregion
}
