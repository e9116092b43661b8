using UnityEngine;
using UnityEngine.UI;

namespace TallaFen.Tools.Shop.View
{
	/// <summary>
	/// The shop's purchase panel: one ball at a time, with previous/next through the balls and
	/// Confirm/Cancel, which the shop carries out.
	/// </summary>
	public class PurchaseView : MonoBehaviour
	{
		public const string TEXT_SELECTED = "SELECTED";
		public const string TEXT_SELECT = "SELECT";

		public Text m_NameText;
		public Text m_PriceText;

		private int mIndex;

		public IShopItem Item {
			get { return Shop.Inst.Items[mIndex]; }
		}

		public void Show (IShopItem pItem)
		{
			mIndex = Mathf.Max(0, System.Array.IndexOf(Shop.Inst.Items, pItem));
			gameObject.SetActive(true);
			Refresh();
		}

		/// <summary>
		/// The name, then the selected mark, SELECT for an unlocked ball, or the ball's price.
		/// </summary>
		public void Refresh ()
		{
			IShopItem item = Item;
			m_NameText.text = string.IsNullOrEmpty(item.DisplayName) ? item.Name : item.DisplayName;
			m_PriceText.text = item == Shop.Inst.SelectedItem ? TEXT_SELECTED : item.IsActivated ? TEXT_SELECT : item.Price;
		}

		public void Previous_OnClick ()
		{
			mIndex = mIndex == 0 ? Shop.Inst.Items.Length - 1 : mIndex - 1;
			Refresh();
		}

		public void Next_OnClick ()
		{
			mIndex = System.Array.IndexOf(Shop.Inst.Items, Utility<IShopItem>.GetNextItem(Shop.Inst.Items, mIndex));
			Refresh();
		}

		public void Confirm_OnClick ()
		{
			Shop.Inst.OnButtonClicked(ShopButtonType.Purchase_Confirm, Item);
		}

		public void Cancel_OnClick ()
		{
			Shop.Inst.OnButtonClicked(ShopButtonType.Purchase_Cancel, Item);
		}
	}
}
