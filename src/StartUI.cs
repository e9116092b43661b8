/*
 * Home panel. On show it resets button positions, disables the child Animators, starts the
 * ButtonAnimator idle loops and sets up the no-ads button. Start, or a tap anywhere on the panel,
 * sets mIsFadingOut, which blocks every other button, and plays a staggered close animation. After
 * m_FadeAnimationDuration, both OnHide and StartGame run through Invoke, and StartGame clears the
 * flag and starts the round. The other buttons reach the shop, settings, tutorial, rating,
 * leaderboard or like action through GameMgr, Shop or the IAP SDK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TallaFen.Tools.IAP;
using TallaFen.Tools.Shop;

public class StartUI : GameUIPanel {

	/// <summary>
	/// Holds the ButtonAnimators that were active at Awake.
	/// </summary>
	ButtonAnimator[] mBtnAnimators;
	/// <summary>
	/// Holds the Animators of direct children only; stays null when no child has one.
	/// </summary>
	Animator[] mAnimators;

	bool mIsFadingOut = false;

	public GameUIPanel m_SettingsUI;
	public Button      m_NoAdsButton;
	public Image       m_NoAdsButtonImage;
    public Sprite 	   m_NoAdsButtonSpriteCN;

	public float m_FadeAnimationDuration = 2f;
	public float m_FadeAnimationInterval = 0.05f;
	public float m_HeroAnimationDelay = 2f;

	protected override void Awake()
	{
		base.Awake();

		mBtnAnimators = GetComponentsInChildren<ButtonAnimator>();
		GetAnimators();
	}

	#region Btn Events
	public void AdsBtn_OnClick()
	{
		if (mIsFadingOut) { return; }

		AudioMgr.Inst.PlayButtonAudio();

		// NoAds is requested only while the no-ads purchase is not yet owned.
		if (!Shop.Inst.IsNoAds)
			Shop.Inst.NoAds();

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_HOME_NOADS);
	}

	public void ShopBtn_OnClick()
	{
		if (mIsFadingOut) { return; }

		AudioMgr.Inst.PlayButtonAudio();

		// The canvas is switched off, rather than the panel hidden, before the shop is shown.
		m_Canvas.gameObject.SetActive(false);
		GameMgr.Inst.ShowShop();

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_HOME_SHOP);
	}

	public void SettingsBtn_OnClick()
	{
		if (mIsFadingOut) { return; }

		AudioMgr.Inst.PlayButtonAudio();

		Hide();
		m_SettingsUI.Show(this);


		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_HOME_SETTINGS);
	}

	public void HelpBtn_OnClick()
	{
		if (mIsFadingOut) { return; }

		AudioMgr.Inst.PlayButtonAudio();

		Hide();
		GameMgr.Inst.StartTutorialRound();	

		//only after the first round
		if (GameData.Inst.RoundCountSinceInstalled > 0)
		{
			AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_HOME_HELP);
		}
	}

	public void StartBtn_OnClick()
	{
		if (mIsFadingOut) { return; }

		mIsFadingOut = true;

		AudioMgr.Inst.PlayButtonAudio();
		Invoke("StartGame", m_FadeAnimationDuration);
		HideWithAnimation();
	}

	public void Panel_OnClick()
	{
		// The panel event is logged even when StartBtn_OnClick returned early because a fade was
		// already running.
		StartBtn_OnClick();

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_HOME_PANEL);
	}

	public void RateBtn_OnClick()
	{
		if (mIsFadingOut) { return; }

		AudioMgr.Inst.PlayButtonAudio();
		
		IxlatorIAPSDK.showRateApp("YOUR_APP_PACKAGE_NAME", "YOUR_APP_STORE_ID");

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_HOME_RATE);
	}

	public void RankBtn_OnClick()
	{
		if (mIsFadingOut) { return; }

		AudioMgr.Inst.PlayButtonAudio();
		
		IxlatorIAPSDK.authenticateLocalPlayer ();
		IxlatorIAPSDK.showLeaderboard("YOUR_LEADERBOARD_ID");

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_HOME_RANK);
	}

	public void LikeBtn_OnClick()
	{
		if (mIsFadingOut) { return; }

		AudioMgr.Inst.PlayButtonAudio();
		
		IxlatorIAPSDK.dianZan();

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_HOME_LIKE);

	}

	#endregion

	#region Override
	protected override void OnShow()
	{
		// Positions are reset before the panel becomes visible. Init then disables the child
		// Animators so they are off while the idle loops run.
		ResetChildrenPos();
		base.OnShow();
		Init();

		StartCoroutine(ShowHero());
	}

	private void ResetChildrenPos()
	{
		foreach (var btn in mBtnAnimators)
		{
			btn.ResetPos();
		}
	}

	private void Init()
	{
		foreach (var animator in mAnimators)
		{
			animator.enabled = false;
		}
		foreach (var btn in mBtnAnimators)
		{
			btn.Begin();
		}

		SetNoAdsButton();
	}

		
	public void SetNoAdsButton()//may be set by game event
	{
		if (Shop.Inst.IsNoAds)
		{
			// Once no-ads is owned the button is hidden; nothing here shows it again.
			m_NoAdsButton.gameObject.SetActive(false);
		}

		//check UI language
		if (Localization.GetLanguage() == Localization.LANGUAGE_CN)
		{
			if (m_NoAdsButtonImage.sprite != m_NoAdsButtonSpriteCN)
			{
				m_NoAdsButtonImage.sprite = m_NoAdsButtonSpriteCN;
			}

		}

	}


	protected override void OnHide()
	{
		base.OnHide();
	}		
	#endregion

	#region Helper
	private void StartGame()
	{
		mIsFadingOut = false;

		GameMgr.Inst.StartRound();
	}
	#endregion
	#region Coroutines

	// Called only by StartBtn_OnClick
	internal void HideWithAnimation()
	{
		// OnHide and StartGame are both invoked after m_FadeAnimationDuration, so the panel hides
		// as the round starts.
		Invoke("OnHide", m_FadeAnimationDuration);
		StartCoroutine(ShowHideAnimation());
	}

	private IEnumerator ShowHideAnimation()
	{
		if (mBtnAnimators != null)
		{
			//cancel animation

			foreach (var btnAnimator in mBtnAnimators)
			{
				btnAnimator.Stop();
			}

			// Each child Animator gets "closed" one interval (0.05 s by default) after the
			// previous one, and all return to "Normal" 1.5 s after the last. With 5 Animators the
			// last close fires at 0.2 s and Normal is set at about 1.75 s, before StartGame at 2
			// s.
			foreach (var animator in mAnimators)
			{
				animator.enabled = true;
				animator.SetTrigger("closed");
				yield return new WaitForSeconds(m_FadeAnimationInterval);
			}

			yield return new WaitForSeconds(1.5f);
			foreach (var animator in mAnimators)
			{
				animator.SetTrigger("Normal");
			}
		}
	}

	private IEnumerator ShowHero()
	{
		yield return new WaitForSeconds(m_HeroAnimationDelay);
	}
	#endregion

	#region Helper
	private void GetAnimators()
	{
		// Only direct children are inspected; Animators deeper in the hierarchy are ignored.
		int childCount = transform.childCount;
		if (childCount == 0)
		{
			return;
		}

		List<Animator> welcomeUIAnimators = new List<Animator>(childCount);
		for (int i = 0; i < childCount; i++)
		{
			var animator = transform.GetChild(i).GetComponent<Animator>();
			if (animator != null)
			{
				welcomeUIAnimators.Add(animator);
			}
		}

		if (welcomeUIAnimators.Count > 0)
		{
			mAnimators = welcomeUIAnimators.ToArray();
		}
	}
	#endregion

}
