// Stand-in for the TalkingData game analytics SDK (TalkingDataGA, TDGAAccount, AccountType,
// TDGAVirtualCurrency, TDGAMission). The service cannot be reached here: every call is recorded
// as one line in talkingdata.log in Application.persistentDataPath, and the device id is made
// once and kept there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class TalkingDataGA
{
    public const string LOG_FILE_NAME = "talkingdata.log";

    internal static void Record(string call, params object[] args)
    {
        string line = call + "(" + string.Join(", ", args.Select(Format)) + ")";
        File.AppendAllText(System.IO.Path.Combine(Application.persistentDataPath, LOG_FILE_NAME), line + Environment.NewLine);
    }

    static string Format(object arg)
    {
        var dict = arg as Dictionary<string, object>;
        if (dict != null) return "{" + string.Join(", ", dict.Select(p => p.Key + "=" + p.Value)) + "}";
        return Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static void OnStart(string appId, string channelId) { Record("OnStart", appId, channelId); }
    public static void OnEnd() { Record("OnEnd"); }
    public static void OnEvent(string eventId, Dictionary<string, object> data) { Record("OnEvent", eventId, data); }

    public static string GetDeviceId()
    {
        string path = System.IO.Path.Combine(Application.persistentDataPath, "talkingdata.deviceid");
        if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
        return File.ReadAllText(path).Trim();
    }
}

public enum AccountType { ANONYMOUS = 0 }

public class TDGAAccount
{
    readonly string mAccountId;
    TDGAAccount(string accountId) { mAccountId = accountId; }

    public static TDGAAccount SetAccount(string accountId)
    {
        TalkingDataGA.Record("TDGAAccount.SetAccount", accountId);
        return new TDGAAccount(accountId);
    }

    public void SetAccountType(AccountType type) { TalkingDataGA.Record("TDGAAccount.SetAccountType", mAccountId, type); }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        TalkingDataGA.Record("TDGAVirtualCurrency.OnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
    }

    public static void OnChargeSuccess(string orderId) { TalkingDataGA.Record("TDGAVirtualCurrency.OnChargeSuccess", orderId); }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { TalkingDataGA.Record("TDGAMission.OnBegin", missionId); }
    public static void OnCompleted(string missionId) { TalkingDataGA.Record("TDGAMission.OnCompleted", missionId); }
}
