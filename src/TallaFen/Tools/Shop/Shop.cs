using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using TallaFen.Tools.IAP;
using TallaFen.Tools.Shop.View;

namespace TallaFen.Tools.Shop
{
	/// <summary>
	/// The ball shop. Its balls are m_Items' children; its purchase and lottery views unlock and
	/// select them, buying through IxlatorIAPSDK. Unlocked balls, the selected ball and the no-ads
	/// purchase are kept in shop.xml in Application.persistentDataPath.
	/// </summary>
	public class Shop : MonoBehaviour
	{
		public const string CONFIG_FILE_NAME = "shop.xml";

		public ShopItems m_Items;
		public PurchaseView m_PurchaseView;
		public LotteryView m_LotteryView;
		public AudioSource m_AudioSource;
		public string m_NoAdsProductID = "noads";
		public float m_NoadsPriceAmount = 1.99f;
		public string m_NoadsPriceUnit = "USD";
		public string m_AppID = string.Empty;
		public string m_AppName = string.Empty;

		public class Config
		{
			public List<string> Activated = new List<string>();
			public string Selected;
			public bool IsNoAds;
		}

		private static Shop _inst;
		private IShopItem[] mItems;
		private bool mIsNoAds;
		private bool mLotteryDrawn;

		public event Action closed;
		public event Action<IShopItem> itemSelected;
		public event Action<IShopItem> itemActivated;
		public event Action<string, bool> purchaseReturned;
		public event Action<bool> noAdsReturned;
		public event Action<Dictionary<string, object>> buttonClicked;

		public static Shop Inst {
			get { return _inst; }
		}

		public IShopItem[] Items {
			get { return mItems; }
		}

		public IShopItem SelectedItem { get; private set; }
		public bool IsSoundOn { get; set; }

		public bool IsNoAds {
			get { return mIsNoAds; }
		}

		public float NoadsPriceAmount {
			get { return m_NoadsPriceAmount; }
		}

		public string NoadsPriceUnit {
			get { return m_NoadsPriceUnit; }
		}

		public string AppID {
			get { return m_AppID; }
		}

		public string AppName {
			get { return m_AppName; }
		}

		private static string ConfigPath {
			get { return System.IO.Path.Combine(Application.persistentDataPath, CONFIG_FILE_NAME); }
		}

		void Awake ()
		{
			_inst = this;
			IsSoundOn = true;
		}

		/// <summary>
		/// Reads back what was saved. On a first run only the first ball is activated, so the game
		/// always has a ball.
		/// </summary>
		public void Init ()
		{
			mItems = m_Items.GetItems().ToArray();
			Config config = null;
			if (File.Exists(ConfigPath)) {
				using (FileStream stream = File.OpenRead(ConfigPath)) {
					config = (Config)new XmlSerializer(typeof(Config)).Deserialize(stream);
				}
			}
			for (int i = 0; i < mItems.Length; i++) {
				mItems[i].IsActivated = config == null ? i == 0 : config.Activated.Contains(mItems[i].Name);
				mItems[i].ItemActivated += Item_Activated;
			}
			if (config != null) {
				mIsNoAds = config.IsNoAds;
				SelectedItem = GetItem(config.Selected);
			}
			IxlatorIAPSDK.setPurchaseCallBack(gameObject.name, OnPurchaseReturned);
		}

		public IShopItem GetItem (string pName)
		{
			return mItems.FirstOrDefault(item => item.Name == pName);
		}

		/// <summary>
		/// The balls of an unlock type that are (or are not) activated; null when none match.
		/// </summary>
		public IShopItem[] GetItem (ItemUnlockType pType, bool pActivated)
		{
			IShopItem[] result = mItems.Where(item => item.UnlockType == pType && item.IsActivated == pActivated).ToArray();
			return result.Length == 0 ? null : result;
		}

		public IShopItem GetItemByID (string pID)
		{
			return mItems.FirstOrDefault(item => !string.IsNullOrEmpty(item.ID) && item.ID == pID);
		}

		/// <summary>
		/// A random activated ball, other than the random-ball choice itself.
		/// </summary>
		public IShopItem GetRandomItem ()
		{
			IShopItem[] items = mItems.Where(item => item.IsActivated && item.UnlockType != ItemUnlockType.RandomItem).ToArray();
			return items.Length == 0 ? null : items[UnityEngine.Random.Range(0, items.Length)];
		}

		public void NoAds ()
		{
			IxlatorIAPSDK.purchase(m_NoAdsProductID);
		}

		public void PlayAudio (AudioClip pClip)
		{
			if (IsSoundOn && m_AudioSource != null) {
				m_AudioSource.clip = pClip;
				m_AudioSource.Play();
			}
		}

		public void SaveConfig ()
		{
			var config = new Config();
			config.Activated = mItems.Where(item => item.IsActivated).Select(item => item.Name).ToList();
			config.Selected = SelectedItem == null ? null : SelectedItem.Name;
			config.IsNoAds = mIsNoAds;
			using (FileStream stream = File.Create(ConfigPath)) {
				new XmlSerializer(typeof(Config)).Serialize(stream, config);
			}
		}

		public void ShowPurchaseUI (IShopItem pItem)
		{
			m_PurchaseView.Show(pItem);
		}

		public void ShowLotteryUI ()
		{
			mLotteryDrawn = false;
			m_LotteryView.Show();
		}

		/// <summary>
		/// Every view button comes here: buttonClicked is raised first, then the button acts.
		/// </summary>
		internal void OnButtonClicked (ShopButtonType pType, IShopItem pItem)
		{
			if (pType == ShopButtonType.Lottery_Confirm) {
				pItem = DrawLottery();
			}
			if (buttonClicked != null) {
				var pars = new Dictionary<string, object>();
				pars["ButtonType"] = (int)pType;
				pars["Item"] = pItem;
				buttonClicked(pars);
			}
			switch (pType) {
			case ShopButtonType.Purchase_Confirm:
				Confirm(pItem);
				break;
			case ShopButtonType.Purchase_Cancel:
				Close(m_PurchaseView.gameObject);
				break;
			case ShopButtonType.Lottery_Confirm:
				m_LotteryView.ShowResult(pItem);
				break;
			case ShopButtonType.Lottery_Share:
				IxlatorIAPSDK.shareApp(m_AppName, string.Empty, m_AppName, m_AppID);
				break;
			case ShopButtonType.Lottery_Cancel:
				Close(m_LotteryView.gameObject);
				break;
			}
		}

		/// <summary>
		/// An activated ball is selected; a locked one is bought, tried, shared or followed by its
		/// unlock type. Other locked balls (lottery, random) cannot be had here.
		/// </summary>
		private void Confirm (IShopItem pItem)
		{
			if (pItem.IsActivated) {
				SelectedItem = pItem;
				RaiseItemSelected(pItem);
				SaveConfig();
				Close(m_PurchaseView.gameObject);
				return;
			}
			switch (pItem.UnlockType) {
			case ItemUnlockType.Money:
				IxlatorIAPSDK.purchase(pItem.ID);
				break;
			case ItemUnlockType.FreeTry:
				RaiseItemSelected(pItem);
				Close(m_PurchaseView.gameObject);
				break;
			case ItemUnlockType.Facebook:
				IxlatorIAPSDK.dianZan();
				pItem.IsActivated = true;
				break;
			case ItemUnlockType.Twitter:
				IxlatorIAPSDK.twitterFollow();
				pItem.IsActivated = true;
				break;
			}
		}

		/// <summary>
		/// One draw per opening: a random locked lottery ball is unlocked, or null when none is left.
		/// </summary>
		private IShopItem DrawLottery ()
		{
			if (mLotteryDrawn) {
				return null;
			}
			mLotteryDrawn = true;
			IShopItem[] locked = GetItem(ItemUnlockType.Lottery, false);
			if (locked == null) {
				return null;
			}
			IShopItem item = locked[UnityEngine.Random.Range(0, locked.Length)];
			item.IsActivated = true;
			return item;
		}

		private void Close (GameObject pView)
		{
			pView.SetActive(false);
			if (closed != null) {
				closed();
			}
		}

		private void RaiseItemSelected (IShopItem pItem)
		{
			if (itemSelected != null) {
				itemSelected(pItem);
			}
		}

		private void Item_Activated (IShopItem pItem)
		{
			if (itemActivated != null) {
				itemActivated(pItem);
			}
			SaveConfig();
			m_PurchaseView.Refresh();
		}

		/// <summary>
		/// The store's answer: a paid answer unlocks the ball with that id, or removes the ads.
		/// </summary>
		private void OnPurchaseReturned (string pPurchaseID, int pSuccess)
		{
			bool paid = pSuccess == 1;
			bool isNoAds = pPurchaseID == m_NoAdsProductID;
			if (paid && isNoAds) {
				mIsNoAds = true;
				SaveConfig();
			}
			IShopItem item = GetItemByID(pPurchaseID);
			if (paid && item != null) {
				item.IsActivated = true;
			}
			if (purchaseReturned != null) {
				purchaseReturned(pPurchaseID, paid);
			}
			if (isNoAds && noAdsReturned != null) {
				noAdsReturned(paid);
			}
		}
	}
}
