using System;
using UnityEngine;

namespace TallaFen.Tools.Shop
{
	/// <summary>
	/// 商店物件
	/// </summary>
	public interface IShopItem
	{
		/// <summary>
		/// ItemActivated passes the activated item itself to subscribers.
		/// </summary>
		event Action<IShopItem> ItemActivated;

		/// <summary>
		/// IsActivated is settable from outside the item.
		/// </summary>
		bool IsActivated { get; set; }

		/// <summary>
		/// 物件宽度
		/// </summary>
		float Width { get; }

		/// <summary>
		/// 价格
		/// 格式："999"
		/// </summary>
		string Price { get; set; }

		/// <summary>
		/// 价格
		/// 格式： 999
		/// </summary>
		float PriceAmount { get; set; }

		/// <summary>
		/// 价格单位
		/// 格式： Coins
		/// </summary>
		string PriceUnit { get; set; }

		/// <summary>
		/// id
		/// </summary>
		string ID { get; }

		/// <summary>
		/// 名称
		/// </summary>
		string Name { get;}

		/// <summary>
		/// 显示名称
		/// </summary>
		string DisplayName { get; set; }

		/// <summary>
		/// 描述
		/// </summary>
		string Description { get; set; }

		/// <summary>
		/// 开启类型
		/// </summary>
		ItemUnlockType UnlockType { get; set; }

		/// <summary>
		/// 物件位置
		/// </summary>
		Transform Trans { get; }

		/// <summary>
		/// 开始空闲动画
		/// </summary>
		void StartIdleAnimation();
		/// <summary>
		/// 停止空闲动画
		/// </summary>
		void StopIdleAnimation();

		/// <summary>
		/// 播放声音
		/// </summary>
		void PlayAudio();
	}

	/// <summary>
	/// 物件开启类型
	/// </summary>
	public enum ItemUnlockType
	{
		/// <summary>
		/// 花费现金
		/// </summary>
		Money = 0x2, 
		/// <summary>
		/// 虚拟钱
		/// </summary>
		VirtualMoney = 0x4, 
		/// <summary>
		/// 幸运轮盘
		/// </summary>
		Lottery = 0x8, 
		/// <summary>
		/// 其它
		/// </summary>
		Other = 0x10, 
		/// <summary>
		/// 需要分享到 facebook
		/// </summary>
		Facebook = 0x20, 
		/// <summary>
		/// 需要分享到twitter
		/// </summary>
		Twitter = 0x40,
		/// <summary>
		/// 通过积累任意小物件，直到开启大物件 
		/// 如 ：礼包
		/// </summary>
		RandomItem = 0x80,
		/// <summary>
		/// 免费试用
		/// </summary>
		FreeTry = 0x100,
	}
}
