/*
 * Settings panel whose buttons each play the click sound, forward to AudioMgr, the IAP SDK or the
 * base Back, and log an AnalysisMgr event. Showing the panel refreshes the sound icon, hides the
 * restore button and fills an empty sound label with localized text.
 */
using UnityEngine;
using UnityEngine.UI;
using TallaFen.Tools.IAP;

public class SettingsUI : GameUIPanel {

	public Sprite   m_SoundOnSprite;
	public Sprite   m_SoundOffSprite;
	public Image   m_SoundButtonImage;
	public Text 	m_SoundText;
	public Text 	m_RestoreText;
	public Text 	m_TwitterText;
	public Text		m_FacebookText;
	public Text 	m_EmailText;
	public GameObject 	m_RestorButton;

	public void BackBtn_OnClick()
	{
		AudioMgr.Inst.PlayButtonAudio();

		Back();
	}

	public void SoundBtn_OnClick()
	{
		AudioMgr.Inst.PlayButtonAudio();

		// The toggled flag is saved through ConfigHelper so it persists, and SetSoundButton then
		// picks the sprite from the new value.
		AudioMgr.Inst.IsAudioOn = !AudioMgr.Inst.IsAudioOn;

		ConfigHelper.SaveConfig();

		SetSoundButton();

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_SETTINGS_SOUND);
	}

	public void RestoreBtn_OnClick()
	{
		AudioMgr.Inst.PlayButtonAudio();

		IxlatorIAPSDK.restorePurchase();

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_SETTINGS_RESTORE);
	}

	public void EmailBtn_OnClick()
	{
		AudioMgr.Inst.PlayButtonAudio();

		IxlatorIAPSDK.emailTo("feedback@example.com", "CloudBall_Feedback");

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_SETTINGS_EMAIL);
	}

	public void TwitterBtn_OnClick()
	{
		AudioMgr.Inst.PlayButtonAudio();

		IxlatorIAPSDK.twitterFollow();

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_SETTINGS_TWITTER);
	}

	public void FbBtn_OnClick()
	{
		AudioMgr.Inst.PlayButtonAudio();

		IxlatorIAPSDK.dianZan();

		AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_SETTINGS_FACEBOOK);
	}

	#region Override

	protected override void OnShow()
	{
		SetSoundButton();
		SetRestoreButton ();

		// Only an empty label is filled, so text set in the scene takes precedence.
		if (string.IsNullOrEmpty (m_SoundText.text))
		{
			m_SoundText.text = Localization.GetText ("UI_Sound");
		}

		base.OnShow ();
	}
    #endregion

    private void SetRestoreButton()
	{
		// Hides the restore button whenever it is active on show; nothing in this class shows it
		// again.
		if (m_RestorButton.activeInHierarchy)
		{
			m_RestorButton.SetActive (false);
		}
	}
	
	private void SetSoundButton()
	{
		m_SoundButtonImage.sprite = AudioMgr.Inst.IsAudioOn ? m_SoundOnSprite : m_SoundOffSprite;
	}
}
