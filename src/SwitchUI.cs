/*
 * Transition panel that plays its "closed" animation on show. ResetCam resets the game through
 * GameMgr and then shows the home panel, in that order.
 */
using UnityEngine;

public class SwitchUI : GameUIPanel
{
	Animator mAnimator;

	Camera mCanvasCam;

	public StartUI m_HomeUI;

	protected override void Awake()
	{
		base.Awake();

		mAnimator = GetComponent<Animator>();

		mCanvasCam = m_Canvas.worldCamera;
	}

	protected override void OnShow()
	{
		base.OnShow();
		mAnimator.SetTrigger("closed");
	}

	protected override void OnHide()
	{
		base.OnHide();
	}

	void ResetCam()
	{
		GameMgr.Inst.Reset();
		m_HomeUI.Show();
	}
}
