// Stand-in for the DOTween tweening library: src/IGameUIPanel.cs names the namespace DG.Tweening
// and uses none of it, so it only holds an empty class.
namespace DG.Tweening
{
    public static class DOTween { }
}
