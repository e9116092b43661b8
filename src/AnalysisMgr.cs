/*
 * Wraps the analytics SDK behind a lazily created singleton. It covers session start and end, an
 * anonymous account keyed by the device ID, paired charge request and success reports, round begin
 * and complete missions, and keyed custom events for button clicks, item unlocks and round
 * summaries. Most SDK calls sit in a try/catch that only logs the exception message, so an SDK
 * failure there does not reach the caller. Charge reporting keeps state: a request must come
 * before its success, and the pending item and order IDs stay on this instance between the two
 * calls.
 */
using UnityEngine;
using TallaFen.Tools.Shop;
using System.Collections.Generic;
using System.Text;
using System;

public class AnalysisMgr
{
	/// <summary>
	/// Joins the parts built by BuildTestFunctionParams.
	/// </summary>
	public const string SEPERATOR_TEST_FUNCTION_PARAMS = "|";

	public const string FUNCTION_NAME_FLURRY = "FLURRY";

	//UI
	public const string EVENT_UI_HOME_NOADS = "UI_Home_NoAds";
	public const string EVENT_UI_HOME_SETTINGS = "UI_Home_Settings";
	public const string EVENT_UI_HOME_RANK = "UI_Home_Rank";
	public const string EVENT_UI_HOME_RATE = "UI_Home_Rate";
	public const string EVENT_UI_HOME_SHOP = "UI_Home_Shop";
	public const string EVENT_UI_HOME_LIKE = "UI_Home_Like";
	public const string EVENT_UI_HOME_HELP = "UI_Home_Help";
	public const string EVENT_UI_HOME_START = "UI_Home_Start";
	public const string EVENT_UI_HOME_PANEL = "UI_Home_Panel";
	public const string EVENT_UI_END_SHARE = "UI_End_Share";
	public const string EVENT_UI_END_RATE = "UI_End_Rate";
	public const string EVENT_UI_END_START = "UI_End_Start";
	public const string EVENT_UI_END_GIFT_FIRST = "UI_End_Gift_First";
	public const string EVENT_UI_END_LOTTERY_FIRST = "UI_End_Lottery_First";
	public const string EVENT_UI_END_GIFT = "UI_End_Gift";
	public const string EVENT_UI_END_LOTTERY = "UI_End_Lottery";
	public const string EVENT_UI_END_ADS = "UI_End_Ads";
	public const string EVENT_UI_END_TRIAL = "UI_End_Trial";
	public const string EVENT_UI_SETTINGS_EMAIL = "UI_Settings_Email";
	public const string EVENT_UI_SETTINGS_FACEBOOK = "UI_Settings_Facebook";
	public const string EVENT_UI_SETTINGS_TWITTER = "UI_Settings_Twitter";
	public const string EVENT_UI_SETTINGS_RESTORE = "UI_Settings_Restore";
	public const string EVENT_UI_SETTINGS_SOUND = "UI_Settings_Sound";
	public const string EVENT_UI_PURCHASE_CANCEL = "UI_Purchase_Cancel";
	public const string EVENT_UI_PURCHASE_SELECT = "UI_Purchase_SELECT";
	public const string EVENT_UI_PURCHASE_FACEBOOK = "UI_Purchase_Facebook";
	public const string EVENT_UI_PURCHASE_TWITTER = "UI_Purchase_Twitter";
	public const string EVENT_UI_PURCHASE_BUY = "UI_Purchase_Buy";
	public const string EVENT_UI_LOTTERY_CONFIRM = "UI_Lottery_Confirm";
	public const string EVENT_UI_LOTTERY_CANCEL = "UI_Lottery_Cancel";
	public const string EVENT_UI_LOTTERY_SHARE = "UI_Lottery_Share";

    /// <summary>
    /// OnUIEvent and OnItemUnlockEvent always send these fixed event IDs and parameter keys, so
    /// callers supply only the values.
    /// </summary>
    private const string EVENT_ID_UI = "ButtonClicked";
    private const string EVENT_ID_UNLOCK_ITEM = "UnlockItem";
    private const string EVENT_KEY_BUTTON = "Name";
    private const string EVENT_KEY_ITEM_NAME = "ItemName";
    private const string EVENT_KEY_ITEM_TYPE = "UnlockType";

	//Charge
	public const string EVENT_ID_CHARGE_ADS = "Charge_NoAds";
	public const string EVENT_ID_CHARGE_ITEM_FIREBALL = "Charge_FireBall";

	//Round
	public const string EVENT_ID_ROUND = "Round";
	public const string EVENT_KEY_ROUND_DURATION = "Round_Duration";
    public const string EVENT_KEY_ROUND_SCORE = "Round_Score";
    public const string EVENT_KEY_ROUND_ITEM = "Round_Item";
	public const string EVENT_KEY_ITEM_UNLOCK_NAME = "UnlockItem_Name";
	public const string EVENT_KEY_ITEM_UNLOCK_TYPE = "UnlockItem_Type";

	/// <summary>
	/// The same mission ID is passed to both begin and completed, so the SDK can pair the start and
	/// end of a round.
	/// </summary>
	private const string MISSION_ID = "CloudBallRound";

    private static AnalysisMgr _inst;
    private string mDeviceID;

	/// <summary>
	/// Pending charge state, set by a charge request and cleared by the next success call; empty
	/// means no request is pending.
	/// </summary>
	private string mChargeRequestItemID = string.Empty;
	private string mChargeRequestOrderID = string.Empty;

    private AnalysisMgr()
    {
    }

    /// <summary>
    /// Created on first access; the private constructor leaves this getter as the only way to get
    /// an instance.
    /// </summary>
    public static AnalysisMgr Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new AnalysisMgr();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Starts the SDK session; a failure is only logged, so later calls still go ahead and make
    /// their own attempts.
    /// </summary>
    public void Init()
    {
		try {
			TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", string.Empty);
		} catch (Exception e) {
			Debug.Log("Error when calling AnalysisMgr.InitTalkingData:" + e.Message);
		}
	}

	/// <summary>
	/// Registers an anonymous account named by the device ID; the DeviceID lookup runs inside the
	/// try, so its failure is logged too.
	/// </summary>
	public  void SetAccount() {
		try {
			TDGAAccount acount = TDGAAccount.SetAccount(DeviceID);
			acount.SetAccountType(AccountType.ANONYMOUS);
		} catch (Exception e) {
			Debug.Log("Error when calling AnalysisMgr.InitTalkingData:" + e.Message);
		}
	}
	
	public void Stop() {
		try {
			TalkingDataGA.OnEnd();
		} catch (Exception e) {
			Debug.Log("Error when calling AnalysisMgr.Stop:" + e.Message);
		}
	}

	/// <summary>
	/// The order ID is the device ID followed by the current timestamp from Utility. A second
	/// request before a success overwrites the pending item and order, so only the latest request
	/// can be matched. The DeviceID lookup here runs outside the try.
	/// </summary>
	public void OnAnalysisSDKChargeRequest(string pItemID, double pPrice, string pPriceUnit, double pVirtualMoney = 0, string pPaymentType = "none")
	{
		mChargeRequestItemID = pItemID;
		mChargeRequestOrderID = DeviceID + Utility<object>.TimeStamp_Now();
		try {
			TDGAVirtualCurrency.OnChargeRequest(mChargeRequestOrderID, pItemID, pPrice, pPriceUnit, pVirtualMoney, pPaymentType);
		} catch (Exception e) {
			Debug.Log("Error when calling AnalysisMgr.OnChargeRequest:" + e.Message);
		}
	}

	/// <summary>
	/// Reports success only when the item matches the pending request; a mismatch or no pending
	/// request sends nothing. State is cleared either way, so for example Request("A"), then
	/// Success("B"), then Success("A") reports nothing at all.
	/// </summary>
	public void OnAnalysisSDKChargeSucess(string pItemID)
	{
		if (pItemID == mChargeRequestItemID) {
			try {
				TDGAVirtualCurrency.OnChargeSuccess(mChargeRequestOrderID);
			} catch (Exception e) {
				Debug.Log("Error when calling AnalysisMgr.OnChargeSucess:" + e.Message);
			}
		}
		
		mChargeRequestItemID = string.Empty;
		mChargeRequestOrderID = string.Empty;
	}

	public void OnAnalysisSDKRoundStart() {
		try {
			TDGAMission.OnBegin(MISSION_ID);
		} catch (Exception e) {
			Debug.Log("Error when calling AnalysisMgr.OnRoundStart:" + e.Message);
		}
	}
	
	public void OnAnalysisSDKRoundFinished() {
		try {
			TDGAMission.OnCompleted(MISSION_ID);
		} catch (Exception e) {
			Debug.Log("Error when calling AnalysisMgr.OnRoundFinished:" + e.Message);
		}
	}

	/// <summary>
	/// Values are bucketed into tens. The cast to int happens before the division, so a duration of
	/// 37.8 becomes 37 and then 3, and a score of 125 becomes 12.
	/// </summary>
	public void OnRoundEvent(float pRoundDuration, int pRoundScore, string pItemName)
	{
		int roundDuration = (int)pRoundDuration / 10;
		int roundScore = pRoundScore / 10;

		Dictionary<string, object> enventData = new Dictionary<string, object>();
		enventData.Add(EVENT_KEY_ROUND_DURATION, roundDuration);
		enventData.Add(EVENT_KEY_ROUND_SCORE, roundScore);
		enventData.Add(EVENT_KEY_ROUND_ITEM, pItemName);

		try {
			TalkingDataGA.OnEvent(EVENT_ID_ROUND, enventData);
		} catch (Exception e) {
			Debug.Log("Error when calling AnalysisMgr.OnRoundEvent:" + e.Message);
		}
	}

    public void OnUIEvent(string pButtonName)
    {
        Dictionary<string, object> enventData = new Dictionary<string, object>();
        enventData.Add(EVENT_KEY_BUTTON, pButtonName);
		try {
			TalkingDataGA.OnEvent(EVENT_ID_UI, enventData);
		} catch (Exception e) {
			Debug.Log("Error when calling AnalysisMgr.OnUIEvent:" + e.Message);
		}
    }

    public void OnItemUnlockEvent(IShopItem pItem)
    {
        Dictionary<string, object> enventData = new Dictionary<string, object>();
        enventData.Add(EVENT_KEY_ITEM_NAME, pItem.Name);
        enventData.Add(EVENT_KEY_ITEM_TYPE, pItem.UnlockType.ToString());
		try {
			TalkingDataGA.OnEvent(EVENT_ID_UNLOCK_ITEM, enventData);
		} catch (Exception e) {
			Debug.Log("Error when calling AnalysisMgr.OnItemUnlockEvent:" + e.Message);
		}
    }

    /// <summary>
    /// Puts the separator between parts with none at the end, so ("a", "b", "c") gives "a|b|c" and
    /// a single part comes back unchanged.
    /// </summary>
    private static string BuildTestFunctionParams(params string[] pContents)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < pContents.Length - 1; i++)
        {
            sb.Append(pContents[i]);
            sb.Append(SEPERATOR_TEST_FUNCTION_PARAMS);
        }
        sb.Append(pContents[pContents.Length - 1]);

        return sb.ToString();
    }

	/// <summary>
	/// Fetched from the SDK on first use and cached; a null or empty result is fetched again on the
	/// next access.
	/// </summary>
	private string DeviceID
	{
		get
		{
			if (string.IsNullOrEmpty(mDeviceID))
			{
				mDeviceID = TalkingDataGA.GetDeviceId();			
			}
			return mDeviceID;
		}
	}
}
