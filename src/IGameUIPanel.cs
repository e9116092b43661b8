/*
 * Contract for UI panels that can be shown, hidden or backed out of.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;


public interface IGameUIPanel
{
    void Show();
    void Show(IGameUIPanel pPrevious);
    void Hide();
    void Back();
}
