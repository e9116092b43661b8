/*
 * Shop button identifiers; purchase buttons take consecutive values from 0x65 and lottery buttons
 * from 0xC9.
 */
namespace TallaFen.Tools.Shop.View
{
	/// <summary>
	/// 商店按钮类型（当点击商店按钮，将通知所有注册过的对象） 
	/// </summary>
	public enum ShopButtonType
	{
		Purchase_Confirm = 0x65, 
		Purchase_Cancel = 0x66, 
		Lottery_Confirm = 0xc9, 
		Lottery_Share = 0xca,
		Lottery_Cancel = 0xcb
	}
}
