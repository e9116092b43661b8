/*
 * Tutorial overlay. ShowClickUI reveals a click prompt, and tapping it, or the panel while it is
 * shown, hides it and continues the tutorial controller. The finished button stops the controller
 * and hides the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUI : GameUIPanel
{
	bool mInited;

	public Image m_ClickButton;
	public Image m_FinishedButton;

	public Text m_DescriptionText;

	public GameObject m_ClickButtonGO;
	public GameObject m_FinishedButtonGO;

	public Animator m_SpriteAnimator;

	public void ShowClickUI()
	{
		m_ClickButton.enabled = true;
	}

	public void ClickButton_Clicked()
	{
		m_ClickButton.enabled = false;
		GameMgr.Inst.TutorialController.Continue();
	}

	public void FinishedButton_Clicked()
	{
		AudioMgr.Inst.PlayButtonAudio();

		GameMgr.Inst.TutorialController.Stop();
		Hide();
	}

	public void Panel_OnClicked()
	{
		// Panel taps count only while the click prompt is enabled, so extra taps cannot advance
		// the tutorial twice.
		if (m_ClickButton.enabled)
		{
			ClickButton_Clicked();
		}
	}

	#region Override
	protected override void OnShow()
	{
		base.OnShow();

		m_SpriteAnimator.enabled = true;
		if (!mInited)
		{
			m_DescriptionText.text = Localization.GetText("Text_Tutorial");
		}
	}		

	protected override void OnHide()
	{
		base.OnHide();
		m_SpriteAnimator.enabled = false;

		// The prompt stays hidden on the next show until ShowClickUI enables it again.
		m_ClickButton.enabled = false;
	}
	#endregion
}
