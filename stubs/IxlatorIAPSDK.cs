// Stand-in for the native ads / purchase / share / rate / leaderboard / mail bridge
// (TallaFen.Tools.IAP.IxlatorIAPSDK), which needs a phone and its stores. Each call is logged as
// a line in ixlator.log in Application.persistentDataPath. Purchases and restores answer unpaid
// and no rewarded video is ever ready; only a test's own call to the stand-in-only setters may
// change either. Callbacks registered with it are kept and called as the real bridge calls them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TallaFen.Tools.IAP
{
    public static class IxlatorIAPSDK
    {
        public const string LOG_FILE_NAME = "ixlator.log";

        static bool sPaid, sVideoReady;
        static readonly List<string> sPaidProducts = new List<string>();
        static delpurchaseCallBack sPurchaseCallBack;
        static delfinshRewardedVedioCallBack sVideoFinished;
        static delnotfinshRewardedVedioCallBack sVideoNotFinished;
        static delstartAudioCallBack sAudioStart;
        static delfinishAudioCallBack sAudioFinish;
        static delpushadcloseCallBack sPushAdClose;
        static delpushadshowCallBack sPushAdShow;

        /// <summary>Stand-in only, for tests: the store answers paid from now on.</summary>
        public static void StandInSetPaid(bool pPaid) { sPaid = pPaid; }

        /// <summary>Stand-in only, for tests: a rewarded video is ready and is watched to the end.</summary>
        public static void StandInSetVideoReady(bool pReady) { sVideoReady = pReady; }

        /// <summary>Stand-in only: forgets the callbacks, the paid products and both settings, for a new run.</summary>
        public static void StandInReset()
        {
            sPaid = sVideoReady = false;
            sPaidProducts.Clear();
            sPurchaseCallBack = null; sVideoFinished = null; sVideoNotFinished = null;
            sAudioStart = null; sAudioFinish = null; sPushAdClose = null; sPushAdShow = null;
        }

        static void Log(string call, params object[] args)
        {
            string line = call + "(" + string.Join(", ", args) + ")";
            File.AppendAllText(System.IO.Path.Combine(Application.persistentDataPath, LOG_FILE_NAME), line + Environment.NewLine);
        }

        public static void setPurchaseCallBack(string objName, delpurchaseCallBack purchase)
        {
            Log("setPurchaseCallBack", objName);
            sPurchaseCallBack = purchase;
        }

        public static void setAudioCallBack(string objName, delstartAudioCallBack start, delfinishAudioCallBack finish)
        {
            Log("setAudioCallBack", objName);
            sAudioStart = start;
            sAudioFinish = finish;
        }

        public static void setPushADCallBack(string objName, delpushadcloseCallBack close, delpushadshowCallBack show)
        {
            Log("setPushADCallBack", objName);
            sPushAdClose = close;
            sPushAdShow = show;
        }

        public static void setIncentivizedVedioCallBack(string objName, delfinshRewardedVedioCallBack finished, delnotfinshRewardedVedioCallBack notFinished)
        {
            Log("setIncentivizedVedioCallBack", objName);
            sVideoFinished = finished;
            sVideoNotFinished = notFinished;
        }

        /// <summary>Answers through the purchase callback: 1 paid, 0 not.</summary>
        public static void purchase(string productId)
        {
            Log("purchase", productId);
            if (sPaid) sPaidProducts.Add(productId);
            if (sPurchaseCallBack != null) sPurchaseCallBack(productId, sPaid ? 1 : 0);
        }

        /// <summary>Reports again each product paid in this run; with none paid there is nothing to restore.</summary>
        public static void restorePurchase()
        {
            Log("restorePurchase");
            foreach (string id in sPaidProducts.ToArray())
            {
                if (sPurchaseCallBack != null) sPurchaseCallBack(id, 1);
            }
        }

        public static bool ifSucFetchIncentivizedVideo()
        {
            Log("ifSucFetchIncentivizedVideo");
            return sVideoReady;
        }

        /// <summary>A ready video is watched to the end; otherwise it is reported unfinished.</summary>
        public static void showIncentivizedVideo()
        {
            Log("showIncentivizedVideo");
            if (sAudioStart != null) sAudioStart();
            if (sVideoReady && sVideoFinished != null) sVideoFinished("video");
            else if (!sVideoReady && sVideoNotFinished != null) sVideoNotFinished("video");
            if (sAudioFinish != null) sAudioFinish();
        }

        public static void fetchIncentivizedVideo() { Log("fetchIncentivizedVideo"); }
        public static void initBannerAndInterstitial(int position) { Log("initBannerAndInterstitial", position); }
        public static void removeBanner() { Log("removeBanner"); }
        public static void showBigAd() { Log("showBigAd"); }
        public static void addBigAd() { Log("addBigAd"); }
        public static void showIRate() { Log("showIRate"); }
        public static void showRateApp(string packageName, string appStoreId) { Log("showRateApp", packageName, appStoreId); }
        public static void submitScoreToCatagory(int score, string category) { Log("submitScoreToCatagory", score, category); }
        public static void authenticateLocalPlayer() { Log("authenticateLocalPlayer"); }
        public static void showLeaderboard(string category) { Log("showLeaderboard", category); }
        public static void dianZan() { Log("dianZan"); }
        public static void twitterFollow() { Log("twitterFollow"); }
        public static void emailTo(string address, string subject) { Log("emailTo", address, subject); }
        public static void shareApp(string text, string imagePath, string appName, string url) { Log("shareApp", text, imagePath, appName, url); }
    }
}
