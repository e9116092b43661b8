/*
 * Decides what happens after each round (gift coins, a lottery, a hero trial, or video or image
 * ads) from round counters, the coin balance and a 300-second gift timer, and then carries it out.
 * OnRoundEnding sends analytics and the leaderboard score, picks the operation and stores it in
 * mCurOperationType. OnRoundEnded acts on that stored value, so it depends on OnRoundEnding having
 * run first. mLastGiftTime is shared by the gift checks, OnRoundEnded and GiftLoopTime, and
 * mTrialItemIndex carries the chosen trial item from one round to the next.
 */
using System;
using UnityEngine;
using TallaFen.Tools.Shop;
using System.Collections.Generic;
using TallaFen.Tools.IAP;

public class RoundMgr : MonoBehaviour 
{
  /// <summary>
  /// Set in Awake, so Inst is null until this component has awoken.
  /// </summary>
  private static RoundMgr _inst;
  public static RoundMgr Inst { get { return _inst; } }

  public const int ROUND_LOOP = 5;

  /// <summary>
  /// ROUND_FIRST_GIFT and ROUND_FIRST_LOTTERY are compared with RoundCountSinceInstalled; the other
  /// slot constants are compared with RoundCount after it is wrapped into the ROUND_LOOP cycle.
  /// </summary>
  public const int ROUND_FIRST_GIFT = 2;
  public const int ROUND_FIRST_LOTTERY = 3;
  public const int ROUND_GIFT_COUNTDOWN = 2;
  public const int ROUND_TRIAL = 3;
  public const int ROUND_ADS_VIDEO = 4;
  public const int ROUND_ADS_IMAGE = 5;
  public const int ROUND_LOTTERY = 5;

  /// <summary>
  /// Set true by ShowVideoAds and cleared when a video round is chosen; while true, the image-ad
  /// slot falls back to lottery or nothing.
  /// </summary>
  private bool mVideoWatched = false;

  /// <summary>
  /// Starting it at Awake time means the first timed gift comes 300 s after start.
  /// </summary>
  private float mLastGiftTime = 0;

  /// <summary>
  /// Some OnRoundEnded cases reset this to None after acting; Lottery, HeroTrial and ShowVideoAds
  /// keep it.
  /// </summary>
  private RoundEndOperationType mCurOperationType = RoundEndOperationType.None;

  private IShopItem[] mTrialItems = null;

  /// <summary>
  /// Each read refetches the free-try list, reverses it and overwrites the mTrialItems cache, so
  /// reading it has a side effect; a null shop result leaves the cache untouched.
  /// </summary>
  private IShopItem[] TrialItems 
  {
    get 
    {
      IShopItem[] pTrialItems = Shop.Inst.GetItem(ItemUnlockType.FreeTry, false);

      if (pTrialItems == null)
        return null;

      List<IShopItem> pTrialList = new List<IShopItem>(pTrialItems);
      pTrialList.Reverse();

      mTrialItems = pTrialList.ToArray();

      return mTrialItems;
    }
  }

  private void Awake() 
  {
    _inst = this;
    mLastGiftTime = Time.time;
  }

  public RoundEndOperationType GetOperation()
  {
    return GetOperation(GameData.Inst);
  }

  /// <summary>
  /// Only RoundCountSinceInstalled is read from pGameData; coins and RoundCount come from
  /// GameData.Inst.
  /// </summary>
  public RoundEndOperationType GetOperation(GameData pGameData)
  {
    // first install
    if (pGameData.RoundCountSinceInstalled == ROUND_FIRST_GIFT)
    {
      return RoundEndOperationType.FirstGiftCoin;
    }

    if (pGameData.RoundCountSinceInstalled == ROUND_FIRST_LOTTERY && GameData.Inst.Coins >= 500 )
    {
      return RoundEndOperationType.Lottery;
    }

    int pCount = GameData.Inst.RoundCount;

    // Wraps counts above 5, e.g. 6 → 2, 9 → 5, 10 → 1, 11 → 2; counts 1 to 5 pass through
    // unchanged.
    if (pCount > ROUND_LOOP)
    {
      pCount = pCount%ROUND_LOOP+1;
    }

    switch(pCount)
    {
      case ROUND_ADS_VIDEO: return RoundEndOperationType.ShowVideoAds;
      // A non-null free-try list gives a trial even if it is empty; otherwise a lottery needs at
      // least 500 coins.
      case ROUND_TRIAL:
        {
          IShopItem[] pTrialItems = Shop.Inst.GetItem(ItemUnlockType.FreeTry, false);
          if (pTrialItems != null)
          {
            return RoundEndOperationType.HeroTrial;
          }
          else
          {
            if (GameData.Inst.Coins >= 500)
            {
              return RoundEndOperationType.Lottery;
            }
            else
            {
              return RoundEndOperationType.None;
            }
          }
        };
      // GiftCoin once 300 s have passed since the last gift, otherwise the countdown is shown.
      case ROUND_GIFT_COUNTDOWN: 
        {
          bool pIsGiftTime = UpdateGiftTime();
          return pIsGiftTime ? RoundEndOperationType.GiftCoin : RoundEndOperationType.ShowGiftCountdown;
        };

      case ROUND_ADS_IMAGE: 
      {
        // Skipped when a video was already watched or ads were removed by purchase.
        if (!mVideoWatched && !Shop.Inst.IsNoAds)
        {
          return RoundEndOperationType.ShowImageAds;
        }
        else
        {
          if (GameData.Inst.Coins >= 500)
          {
            return RoundEndOperationType.Lottery;
          }
          else
          {
            return RoundEndOperationType.None;
          }
        }
      }

      // Slot 1, and any value outside 2 to 5 such as 0.
      default:
        {
          if (GameData.Inst.Coins >= 500)
          {
            return RoundEndOperationType.Lottery;
          }
          else
          {
            return RoundEndOperationType.None;
          }
        }
    }
  }

  public void OnRoundEnding()
  {
    // 发送分析
    AnalysisMgr.Inst.OnAnalysisSDKRoundFinished();
    AnalysisMgr.Inst.OnRoundEvent(RoundData.Inst.Duration, RoundData.Inst.Score, GameMgr.Inst.CurrentShopItem.Name);

    // 上传排行榜
    TallaFen.Tools.IAP.IxlatorIAPSDK.submitScoreToCatagory(RoundData.Inst.Score, "YOUR_LEADERBOARD_ID");

    // 生成下局奖励
    RoundEndOperationType pOperation = mCurOperationType = GetOperation();

    // Clearing the flag lets OnRoundEnded show the video; image ads are shown right away instead
    // of in OnRoundEnded.
    switch (pOperation)
    {
      case RoundEndOperationType.ShowVideoAds:
        mVideoWatched = false;
        break;

      case RoundEndOperationType.ShowImageAds:
        ShowImageAds();
        break;
    }
  }

  public void OnRoundEnded()
  {
    switch (mCurOperationType)
    {
      // Resetting to None makes a repeated call give nothing.
      case RoundEndOperationType.FirstGiftCoin:
        GameMgr.Inst.AddCoin(500);
        AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_END_GIFT_FIRST);
        mCurOperationType = RoundEndOperationType.None;
        break;

      case RoundEndOperationType.GiftCoin:
        GameMgr.Inst.AddCoin(50);
        AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_END_GIFT);
        // Restarts the 300 s gift timer.
        mLastGiftTime = Time.time;
        mCurOperationType = RoundEndOperationType.None;
        break;

      case RoundEndOperationType.Lottery:
        GameMgr.Inst.ShowLottery();
        // The first lottery after install is logged as a separate event.
        if (GameData.Inst.RoundCountSinceInstalled == ROUND_FIRST_LOTTERY)
        {
          AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_END_LOTTERY_FIRST);
        }
        else
        {
          AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_END_LOTTERY);
        }
        break;

      case RoundEndOperationType.HeroTrial:
        // GetTrialItem may return null, in which case the setter sets the index to -1.
        IShopItem pTrialItem = GetTrialItem();
        {
          TrialItem = pTrialItem;
          GameMgr.Inst.ShowShop(pTrialItem);
          AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_END_TRIAL);
          ConfigHelper.SaveConfig();
        }
        break;

      case RoundEndOperationType.ShowVideoAds:
        // ShowVideoAds sets mVideoWatched, so a second call in the same round shows nothing.
        if (!mVideoWatched)
        {
          ShowVideoAds();
          AnalysisMgr.Inst.OnUIEvent(AnalysisMgr.EVENT_UI_END_ADS);
        }
        break;

      case RoundEndOperationType.ShowGiftCountdown:
        // Re-checks the timer; if 300 s have now passed and the slot is still 2, the 50-coin gift
        // is given here.
        mCurOperationType = GetOperation();

        if (mCurOperationType == RoundEndOperationType.GiftCoin)
        {
          GameMgr.Inst.AddCoin(50);
          mLastGiftTime = Time.time;
        }
        break;
    }
  }

  public float GiftLoopTime
  {
    // Seconds left until the next gift, e.g. last gift at 100 and now 250 gives 150; it goes
    // negative once the gift is due.
    get { return 300f - (Time.time - mLastGiftTime); }
  }

  public RoundEndOperationType OperationType
  {
    get { return mCurOperationType; }
  }

  // 计算倒计时
  private bool UpdateGiftTime()
  {
    bool pIsGiftTime = false;
    float pCurTime = Time.time;
    // Only compares times; mLastGiftTime is changed in OnRoundEnded.
    float pDiff = pCurTime - mLastGiftTime;

    if (pDiff >= 300f)
    {
      pIsGiftTime = true;
    }

    return pIsGiftTime;
  }

  private void ShowVideoAds()
  {
    // Set before the SDK calls, so a missing or failing video still counts as watched this round.
    mVideoWatched = true;

    try
    {
      if (IxlatorIAPSDK.ifSucFetchIncentivizedVideo())
      {
        // After showing, the next video is fetched at once.
        IxlatorIAPSDK.showIncentivizedVideo();
        IxlatorIAPSDK.fetchIncentivizedVideo();
      }
    }
    catch (Exception e)
    {
      Debug.LogError("fetch video failed:" + e.Message);
    }
  }

  private void ShowImageAds()
  {
    try
    {
      IxlatorIAPSDK.showBigAd();
      IxlatorIAPSDK.addBigAd();
    }
    catch (Exception e)
    {
      Debug.LogError("fetch video failed:" + e.Message);
    }
  }

  /// <summary>
  /// Reads the cache from the last TrialItems read; an index of -1 or one out of range gives null.
  /// </summary>
  internal IShopItem TrialItem 
  {
    get 
    {
      if (mTrialItems == null)
        return null;

      if (mTrialItemIndex < 0 || mTrialItemIndex >= mTrialItems.Length)
        return null;

      return mTrialItems[mTrialItemIndex];
    }

    set
    {
      IShopItem pLowestUnlocked = value;

      IShopItem[] pTrialItems = TrialItems;

      if (pTrialItems == null || pLowestUnlocked == null)
      {
        mTrialItemIndex = -1;
        return;
      }


      // Matches by Name in the freshly reversed list. When several match, the last one wins; when
      // none match, the old index is kept.
      for (int i = 0; i < pTrialItems.Length; i++)
      {
        IShopItem pItem = pTrialItems[i];
        if (pItem.Name == pLowestUnlocked.Name)
        {
          mTrialItemIndex = i;
        }
      }
    }
  }

  /// <summary>
  /// -1 means no trial item is chosen.
  /// </summary>
  private int mTrialItemIndex = -1;

  private IShopItem GetTrialItem()
  {
    // Read before TrialItems is refreshed, so the previous trial resolves against the old cache.
    IShopItem mPreTrialItem = TrialItem;

    IShopItem[] mTrialItems = TrialItems;
    if (mTrialItems == null)
    {
      return null;
    }
    else
    {
      if (mTrialItems.Length == 0)
      {
        return null;
      }

      // Starts from -1 when there was no previous trial or it is already activated; otherwise it
      // starts from the current index.
      if (mPreTrialItem == null || mPreTrialItem.IsActivated)
      {
        return Utility<IShopItem>.GetNextItem(mTrialItems, -1);
      }
      else
      {
        return Utility<IShopItem>.GetNextItem(mTrialItems, mTrialItemIndex);
      }
    }
  }
}
