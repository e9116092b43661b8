/// <summary>
/// 回合结束 处理 类型
/// </summary>
public enum RoundEndOperationType
{
    /// <summary>
    /// 首次赠送钻石
    /// </summary>
    FirstGiftCoin = 1,
    /// <summary>
    /// 赠送钻石
    /// </summary>
    GiftCoin = 2,
    /// <summary>
    /// 赠送 轮盘 次数
    /// </summary>
    Lottery = 3,
    /// <summary>
    /// 英雄试用
    /// </summary>
    HeroTrial = 4,
    /// <summary>
    /// 显示视频广告,可双倍奖励
    /// </summary>
    ShowVideoAds = 5,
    /// <summary>
    /// 显示图片广告
    /// </summary>
    ShowImageAds = 6,
    /// <summary>
    /// 显示礼物倒计时
    /// </summary>
    ShowGiftCountdown = 7,
    /// <summary>
    /// 没有
    /// </summary>
    None = 8
}
