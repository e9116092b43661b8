/*
 * Base UI panel that shows and hides by scaling its RectTransform to one or zero rather than
 * deactivating its object. Showing also activates the parent Canvas if it is inactive. Show with a
 * previous panel records that panel, and Back shows it again before hiding this one, which gives
 * one step of back navigation.
 */
using UnityEngine;

#region Abstract Implementation

public class GameUIPanel : MonoBehaviour, IGameUIPanel
{
    private static readonly Vector3 SCALE_HIDE = Vector3.zero;
    private static readonly Vector3 SCALE_SHOW = new Vector3(1f, 1f, 1f);
    public Canvas m_Canvas;
    private IGameUIPanel mPreviousPanel;
    protected RectTransform mRectTrans;
    protected bool mVisible;

    #region Unity Callbacks

    protected virtual void Awake()
    {
        // Replaces any Canvas set in the inspector with the parent's, so the panel must be a
        // direct child of a Canvas.
        m_Canvas = transform.parent.GetComponent<Canvas>();
        mRectTrans = GetComponent<RectTransform>();
    }

    #endregion Unity Callbacks End

    #region Interface "IGameUIPanel" Implementations

    public Transform Panel
    {
        get
        {
            return transform;
        }
    }

    public void Show()
    {
        OnShow();
    }

    public void Hide()
    {
        OnHide();
    }

    #region Event Handlers

    protected virtual void OnShow()
    {
        if (!m_Canvas.gameObject.activeInHierarchy)
        {
            m_Canvas.gameObject.SetActive(true);
        }
        mRectTrans.localScale = SCALE_SHOW;
        mVisible = true;
    }

    protected virtual void OnHide()
    {
        mRectTrans.localScale = SCALE_HIDE;
        mVisible = false;
    }

    #endregion Event Handlers End

    #region Input

    public void Show(IGameUIPanel pPrevious)
    {
        // Replaces any earlier back target; with null, Back only hides this panel.
        mPreviousPanel = pPrevious;
        Show();
    }

    public void Back()
    {
        if (mPreviousPanel != null)
        {
            mPreviousPanel.Show();
        }
        Hide();
    }

    #endregion Input End

    #endregion Interface "IGameUIPanel" Implementations End
}

#endregion Abstract Implementation End
