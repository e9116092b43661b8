/*
 * Each button goes to Shop.OnButtonClicked with no item; the shop draws the ball and calls
 * ShowResult back with it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TallaFen.Tools.Shop.View
{
	/// <summary>
	/// The shop's lottery panel: Confirm draws a ball, Share shares, Cancel closes.
	/// </summary>
	public class LotteryView : MonoBehaviour
	{
		public Text m_ResultText;

		public void Show ()
		{
			m_ResultText.text = string.Empty;
			gameObject.SetActive(true);
		}

		public void ShowResult (IShopItem pItem)
		{
			// A null draw, whether repeated or with no locked lottery ball left, leaves the label
			// as it was.
			if (pItem != null) {
				m_ResultText.text = string.IsNullOrEmpty(pItem.DisplayName) ? pItem.Name : pItem.DisplayName;
			}
		}

		public void Confirm_OnClick ()
		{
			Shop.Inst.OnButtonClicked(ShopButtonType.Lottery_Confirm, null);
		}

		public void Share_OnClick ()
		{
			Shop.Inst.OnButtonClicked(ShopButtonType.Lottery_Share, null);
		}

		public void Cancel_OnClick ()
		{
			Shop.Inst.OnButtonClicked(ShopButtonType.Lottery_Cancel, null);
		}
	}
}
