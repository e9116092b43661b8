/*
 * Drives the game end to end as a player would: each test launches it, issues host commands
 * through Run (clicks on named UI handlers, timed waits, taps, pause, resume, quit), and then
 * checks the screen text from Host.Show and PanelLine, the game's singletons, scene objects, and
 * the text logs written by the SDK and analytics layers. Most tests call PlayTutorial after Launch
 * so the first-start tutorial is out of the way before StartRound. Waits are simulated seconds, so
 * each number sits just before or just after a game timer. For example, the banner delay is
 * checked at 9.5 seconds and again at 10.5 seconds.
 */
using System.IO;
using System.Linq;
using TallaFen.Tools.IAP;
using TallaFen.Tools.Shop;
using UnityEngine;
using Xunit;

namespace CloudBall.Tests
{
    /// <summary>Each part of the game played as a player plays it: through the host's commands.</summary>
    public class PlayTests : GameTest
    {
        [Fact]
        public void Launch_ShowsHomePlaysMusicLoadsProgressAndOpensBannersAfterTenSeconds()
        {
            Launch();
            Assert.Contains("[StartUI] Title=\"CLOUD BALL\"", Host.Show());
            Assert.Equal("Ball (0)", Scene.Game.CurrentShopItem.Name);
            Assert.True(AudioMgr.Inst.m_BackGroundAudio.isPlaying);
            // The two waits bracket the ten-second mark: no banner call is logged at 9.5 s, and
            // one is logged at 10.5 s.
            Run("wait 9.5");
            Assert.DoesNotContain("initBannerAndInterstitial", Log("ixlator.log"));
            Run("wait 1");
            Assert.Contains("initBannerAndInterstitial(0)", Log("ixlator.log"));

            // Coins are set and saved by hand, then read back by a second Launch, so this part
            // checks loading at start-up rather than any round flow.
            GameData.Inst.Coins = 321;
            ConfigHelper.SaveConfig();
            Launch();
            Assert.Equal(321, GameData.Inst.Coins);
        }

        [Fact]
        public void FirstStart_PlaysTheTutorialWithTapsAndReturnsHome()
        {
            Launch();
            // After 2.6 s the tutorial panel is up. The ball is held with z in (-40, -30], and a
            // tap followed by a one-second wait leaves it where it was.
            Run("click StartUI.StartBtn_OnClick", "wait 2.6");
            Assert.Contains("Description=\"Tap to turn the ball. Stay on the road!\" ClickButton:TapToGoOn", PanelLine("TutorialUI"));
            float z = Scene.Hero.transform.position.z;
            Assert.True(z <= -30f && z > -40f);
            Run("tap", "wait 1");
            Assert.Equal(z, Scene.Hero.transform.position.z);

            // Two panel clicks step through the tutorial. The switch screen shows first and the
            // home screen 1.5 s later, with the ball back at the origin and the install-round
            // counter saved as 1.
            Run("click TutorialUI.Panel_OnClicked", "wait 1.2", "click TutorialUI.Panel_OnClicked", "wait 1.5");
            Assert.Contains("[SwitchUI]", Host.Show());
            Run("wait 1.5");
            string screen = Host.Show();
            Assert.Contains("[StartUI]", screen);
            Assert.DoesNotContain("[TutorialUI]", screen);
            Assert.Contains("ball (0.0, 1.0, 0.0) stopped", screen);
            Assert.Contains("<RoundCountSinceInstalled>1</RoundCountSinceInstalled>", Log("config.xml"));

            // Finished pressed while the ball rolls: home, and the next round is not paused by the tutorial.
            Run("click StartUI.HelpBtn_OnClick", "wait 0.2", "click TutorialUI.FinishedButton_Clicked", "wait 2");
            Assert.Contains("[StartUI]", Host.Show());
            // Pressing Finished while the ball was rolling must not leave the next round paused.
            // By 2.3 s the ball is past z -20, a tap flips its direction, and with no further taps
            // it ends on the end screen within 6 s.
            Run("click StartUI.StartBtn_OnClick", "wait 2.3");
            Assert.True(Scene.Hero.transform.position.z < -20f);
            bool left = Scene.Hero.IsForwardLeft;
            Run("tap");
            Assert.NotEqual(left, Scene.Hero.IsForwardLeft);
            Run("wait 6");
            Assert.Contains("[EndUI]", Host.Show());
        }

        [Fact]
        public void Round_TapsScoreCoinsCountAndEachPieceEnteredBuildsTheNextAndRecyclesPassedOnes()
        {
            Launch();
            PlayTutorial();
            PlainRoadsOnly();
            StartRound();
            // The first piece built ahead starts at z -102 and is listed on screen as a Normal
            // road.
            Assert.Contains("road Normal@-102", Host.Show());
            Steer(14f);
            // After 14 s of steering the score is at least 10, and the round panel shows the same
            // value that RoundData holds.
            Assert.True(RoundData.Inst.Score >= 10);
            Assert.Contains("Score=\"" + RoundData.Inst.Score + "\"", PanelLine("RoundUI"));
            Assert.True(RoundData.Inst.Coins > 0);
            // Speed is stored as a negative z velocity because the ball rolls toward negative z.
            // Normal speed is 80; the ramp test below sees 120 during the bonus.
            Assert.Equal(80f, -Scene.Hero.m_Speed.z);

            // Takes the pieces still in use, ordered from nearest (highest z) to furthest. The
            // nearest starts beyond -102 because passed pieces were recycled, the furthest lies
            // more than 400 units ahead of the ball, and each end meets the next start to two
            // decimals.
            var paths = Object.FindObjectsOfType<Path>().Where(p => p.IsInUsing).Select(p => p.PathData).OrderByDescending(p => p.StartPos.z).ToArray();
            Assert.True(paths[0].StartPos.z < -102f);
            Assert.True(paths.Last().StartPos.z < Scene.Hero.transform.position.z - 400f);
            for (int i = 1; i < paths.Length; i++) Assert.Equal(paths[i - 1].EndPos.z, paths[i].StartPos.z, 2);
        }

        [Fact]
        public void Round_RampBonusSpeedsUpTurnsCameraBlursAndReplacesTheStartRamp()
        {
            Launch();
            PlayTutorial();
            PlainRoadsOnly();
            // Start template 1 is the ramp. Making it the only start section with probability 1,
            // and setting one start level, forces the round to open on it.
            var ramp = Scene.Generator.m_StartTemplate[1];
            Scene.Generator.m_StartTemplate = new[] { new LevelSection { m_Template = ramp.m_Template, m_Probability = 1f } };
            Scene.Spawner.m_StartLevelCount = 1;
            StartRound();
            // At 4.2 s the ball is on the bonus: speed 120, blur 0.8, ramp marked as played. Start
            // template 0 is now a Normal road, so later rounds no longer open on the ramp.
            Steer(4.2f);
            Assert.Equal(120f, -Scene.Hero.m_Speed.z);
            Assert.Equal(0.8f, Scene.SceneMgr.m_BlurEffect.blurAmount, 3);
            Assert.True(GameData.Inst.IsRampPathPlayed);
            Assert.Equal(RoadType.Normal, Scene.Generator.m_StartTemplate[0].Template.Data.RoadType);
            // After 0.6 s more the camera pitch reaches 10 degrees. Two seconds later speed, blur
            // and pitch are back to 80, 0 and 20.
            Steer(0.6f);
            Assert.Equal(10f, Scene.Game.m_CameraController.transform.localEulerAngles.x, 1);

            Steer(2f);
            Assert.Equal(80f, -Scene.Hero.m_Speed.z);
            Assert.Equal(0f, Scene.SceneMgr.m_BlurEffect.blurAmount);
            Assert.Equal(20f, Scene.Game.m_CameraController.transform.localEulerAngles.x, 1);
        }

        [Fact]
        public void RoundEnd_OnAnEdgeShowsScoreBestRecordCoinsSavesAndSubmits()
        {
            Launch();
            PlayTutorial();
            // With RoundCount at 3, the first end logs no rating prompt but the next round's end
            // does.
            GameData.Inst.RoundCount = 3;
            StartRound();
            // Steering for 2 s and then waiting 4 s lets the ball leave the road. This first score
            // is also the best, so it shows as a record and is submitted and saved.
            Steer(2f);
            int score = RoundData.Inst.Score;
            Run("wait 4");
            Assert.DoesNotContain("showIRate", Log("ixlator.log"));
            string end = PanelLine("EndUI");
            Assert.Contains("Score=\"" + score + "\"", end);
            Assert.Contains("Best=\"BEST " + score + "\"", end);
            Assert.Contains("NewRecord=\"NEW BEST!\"", end);
            // Coin progress is shown against 500, the coin amount the end-button test spends on
            // one lottery draw.
            Assert.Contains("CoinProgress=\"" + GameData.Inst.Coins + "/500\"", end);
            Assert.Contains("submitScoreToCatagory(" + score + ", YOUR_LEADERBOARD_ID)", Log("ixlator.log"));
            Assert.Contains("<BestScore>" + score + "</BestScore>", Log("config.xml"));
            // The round end writes a screenshot to the path given by ScreenShotUtil; only the
            // file's first four bytes are compared.
            byte[] png = File.ReadAllBytes(ScreenShotUtil.GetPicturePath());
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4).ToArray());

            Run("click EndUI.StartBtn_OnClick", "wait 2");
            PlayRoundToEnd();
            Assert.Contains("showIRate()", Log("ixlator.log"));
            // The second round does not beat the first, so the record label is absent.
            Assert.DoesNotContain("NewRecord=", PanelLine("EndUI"));
        }

        [Fact]
        public void RoundEnd_OnAWallEndsTheRoundAndFreezesTheBall()
        {
            Launch();
            PlayTutorial();
            StartRound();
            // An alternate wall from the pool is placed 3 units ahead of the ball, since forward
            // is negative z, so the ball hits it within a second.
            var wall = Scene.Spawner.m_Pool.GetNewAlternateWall();
            wall.transform.position = Scene.Hero.transform.position + new Vector3(0f, 0f, -3f);
            Run("wait 1");
            Assert.Contains("[EndUI]", Host.Show());
            Assert.True(AudioMgr.Inst.m_WallCollidedAudio.isPlaying);
            // The ball's z does not change across a further second, so a wall hit stops the ball
            // rather than letting it fall.
            Run("wait 7");
            float z = Scene.Hero.transform.position.z;
            Run("wait 1");
            Assert.Equal(z, Scene.Hero.transform.position.z);
        }

        [Fact]
        public void Pause_InTheBackgroundThenResumeWithACountdown()
        {
            Launch();
            PlayTutorial();
            StartRound();
            Steer(0.5f);
            // Going to the background and back leaves the round paused: time scale 0, a pause
            // button on the round panel, and the ball not moving until Resume.
            Run("pause", "wait 2", "resume", "wait 1");
            Assert.Contains("PauseButton:PauseButton", PanelLine("RoundUI"));
            Assert.Equal(0f, Time.timeScale);
            float z = Scene.Hero.transform.position.z;

            // Resume runs a countdown. At 0.6 s it shows 2 and the ball is still; by 1.6 s the
            // countdown is gone, time scale is 1, and the ball has moved on.
            Run("click RoundUI.Resume", "wait 0.6");
            Assert.Contains("Countdown=\"2\"", PanelLine("RoundUI"));
            Assert.Equal(z, Scene.Hero.transform.position.z);
            Run("wait 1");
            Assert.DoesNotContain("Countdown", PanelLine("RoundUI"));
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Scene.Hero.transform.position.z < z);
        }

        [Fact]
        public void EndButton_FirstGiftThenLotteryThenTrial()
        {
            Launch();
            PlayTutorial();
            PlayRoundToEnd();
            Assert.Contains("LotteryButton:GiftSprite", PanelLine("EndUI"));
            // Collecting the first gift leaves exactly 500 coins, which the lottery on the next
            // end spends in full.
            Run("wait 2", "click EndUI.LotteryButton_OnClick", "wait 4");
            Assert.Equal(500, GameData.Inst.Coins);
            Assert.Contains("GiftCoins=\"+500\"", PanelLine("EndUI"));

            Run("click EndUI.StartBtn_OnClick", "wait 2");
            PlayRoundToEnd();
            Assert.Contains("LotteryButton:LotterySprite", PanelLine("EndUI"));
            // One draw takes the balance from 500 to 0 and unlocks exactly one lottery ball.
            Run("click EndUI.LotteryButton_OnClick", "click LotteryView.Confirm_OnClick");
            Assert.Equal(0, GameData.Inst.Coins);
            Assert.Contains("LotteryResult=\"Ball (", PanelLine("LotteryView"));
            Assert.Single(Shop.Inst.GetItem(ItemUnlockType.Lottery, true));
            Run("click LotteryView.Cancel_OnClick");

            // RoundCount is set to 2 before this round so that its end offers a trial. Trying Ball
            // (2) plays it without activating it.
            GameData.Inst.RoundCount = 2;
            Run("click EndUI.StartBtn_OnClick", "wait 2");
            PlayRoundToEnd();
            Assert.Contains("LotteryButton:TrialSprite", PanelLine("EndUI"));
            Run("click EndUI.LotteryButton_OnClick");
            Assert.Contains("ItemName=\"Ball (2)\" ItemPrice=\"TRY\"", PanelLine("PurchaseView"));
            Run("click PurchaseView.Confirm_OnClick");
            Assert.Equal("Ball (2)", Scene.Game.CurrentPlayingShopItem.Name);
            Assert.False(Shop.Inst.GetItem("Ball (2)").IsActivated);
        }

        [Fact]
        public void BackHome_FromTheEndScreenResetsTheRoadTheBallAndTheTheme()
        {
            Launch();
            PlayTutorial();
            // The camera colour is kept so the test can show that going home changes the theme.
            var theme = Scene.SceneMgr.m_Camera.backgroundColor;
            StartRound();
            // The round ends with the ball facing right.
            if (Scene.Hero.IsForwardLeft) Run("tap");
            // The end screen is hidden during the round: its button can't be pressed.
            Assert.StartsWith("no active object EndUI", Run("click EndUI.StartBtn_OnClick"));
            // Six seconds with no tap lets the ball fall; the end screen's start button then leads
            // back home.
            Run("wait 6", "click EndUI.StartBtn_OnClick", "wait 2");
            string screen = Host.Show();
            Assert.Contains("[StartUI]", screen);
            Assert.DoesNotContain("[EndUI]", screen);
            // Reset puts the ball back facing left, as its speeds are.
            Assert.Contains("ball (0.0, 1.0, 0.0) stopped left", screen);
            // "road" followed directly by a newline means no road pieces are listed after the
            // reset.
            Assert.Contains("road\n", screen.Replace("\r", ""));
            Assert.NotEqual(theme, Scene.SceneMgr.m_Camera.backgroundColor);
        }

        [Fact]
        public void HomeButtons_StartShopSettingsHelpNoAdsRateRankLike()
        {
            Launch();
            PlayTutorial();
            // Each of these four buttons only makes a call into the SDK. Purchases are unpaid, so
            // No Ads stays off.
            Run("click StartUI.AdsBtn_OnClick", "click StartUI.RateBtn_OnClick", "click StartUI.RankBtn_OnClick", "click StartUI.LikeBtn_OnClick");
            string sdk = Log("ixlator.log");
            Assert.Contains("purchase(noads)", sdk);
            Assert.Contains("showRateApp(", sdk);
            Assert.Contains("showLeaderboard(YOUR_LEADERBOARD_ID)", sdk);
            Assert.Contains("dianZan()", sdk);
            Assert.False(Shop.Inst.IsNoAds);

            // The shop replaces the home screen. Cancel and Back return to home, and Help opens
            // the tutorial within 0.1 s.
            Run("click StartUI.ShopBtn_OnClick");
            Assert.Contains("[PurchaseView]", Host.Show());
            Assert.DoesNotContain("[StartUI]", Host.Show());
            Run("click PurchaseView.Cancel_OnClick", "click StartUI.SettingsBtn_OnClick");
            Assert.Contains("[SettingsUI]", Host.Show());
            Run("click SettingsUI.BackBtn_OnClick", "click StartUI.HelpBtn_OnClick", "wait 0.1");
            Assert.Contains("[TutorialUI]", Host.Show());
            Run("wait 2.6", "click TutorialUI.FinishedButton_Clicked", "wait 2");
            // Tapping the home panel itself starts a round; the round panel is up after 2.05 s.
            Run("click StartUI.Panel_OnClick", "wait 2.05");
            Assert.Contains("[RoundUI]", Host.Show());
            Assert.Contains("{Name=UI_Home_Panel}", Log("talkingdata.log"));
        }

        [Fact]
        public void Settings_SoundSavedRestoreEmailTwitterFacebookBack()
        {
            Launch();
            // Sound off switches to the off sprite and stops the music. Restore with unpaid
            // purchases activates nothing, leaving only the one starting ball.
            Run("click StartUI.SettingsBtn_OnClick", "click SettingsUI.SoundBtn_OnClick");
            Assert.Contains("SoundText=\"SOUND\"", PanelLine("SettingsUI"));
            Assert.Contains("SoundButton:SoundOff", PanelLine("SettingsUI"));
            Assert.False(AudioMgr.Inst.m_BackGroundAudio.isPlaying);
            Run("click SettingsUI.RestoreBtn_OnClick", "click SettingsUI.EmailBtn_OnClick", "click SettingsUI.TwitterBtn_OnClick", "click SettingsUI.FbBtn_OnClick");
            string sdk = Log("ixlator.log");
            Assert.Contains("restorePurchase()", sdk);
            Assert.Contains("emailTo(feedback@example.com, CloudBall_Feedback)", sdk);
            Assert.Contains("twitterFollow()", sdk);
            Assert.Contains("dianZan()", sdk);
            Assert.Single(Shop.Inst.Items, i => i.IsActivated);
            Run("click SettingsUI.BackBtn_OnClick");
            Assert.Contains("[StartUI]", Host.Show());
            Assert.DoesNotContain("[SettingsUI]", Host.Show());

            // After a relaunch the sound setting is still off, so it is saved.
            Launch();
            Assert.False(AudioMgr.Inst.IsAudioOn);
            Assert.False(AudioMgr.Inst.m_BackGroundAudio.isPlaying);
        }

        [Fact]
        public void Shop_BrowseSelectBuyUnpaidTryShareAndClose()
        {
            Launch();
            // Next from the first ball shows Ball (1) with a price. Confirming only logs a
            // purchase request, and the ball stays locked while unpaid.
            Run("click StartUI.ShopBtn_OnClick", "click PurchaseView.Next_OnClick");
            Assert.Contains("ItemName=\"Ball (1)\" ItemPrice=\"$0.99\"", PanelLine("PurchaseView"));
            Run("click PurchaseView.Confirm_OnClick");
            Assert.Contains("purchase(ball1)", Log("ixlator.log"));
            Assert.False(Shop.Inst.GetItem("Ball (1)").IsActivated);

            // Four more Next clicks reach Ball (5), which is unlocked by a like. The first Confirm
            // unlocks it and turns the price into SELECT; the second selects it and closes the
            // shop.
            Run("click PurchaseView.Next_OnClick", "click PurchaseView.Next_OnClick", "click PurchaseView.Next_OnClick", "click PurchaseView.Next_OnClick");
            Assert.Contains("ItemName=\"Ball (5)\" ItemPrice=\"LIKE\"", PanelLine("PurchaseView"));
            Run("click PurchaseView.Confirm_OnClick");
            Assert.Contains("ItemPrice=\"SELECT\"", PanelLine("PurchaseView"));
            Run("click PurchaseView.Confirm_OnClick");
            Assert.Contains("[StartUI]", Host.Show());
            Assert.DoesNotContain("[PurchaseView]", Host.Show());
            Assert.Contains("skin Ball (5)", Host.Show());
            Assert.Contains("{ItemName=Ball (5), UnlockType=Facebook}", Log("talkingdata.log"));

            // The selected ball and its skin survive a relaunch.
            Launch();
            Assert.Equal("Ball (5)", Shop.Inst.SelectedItem.Name);
            Assert.Contains("skin Ball (5)", Host.Show());
        }

        [Fact]
        public void Shop_PaidPurchaseUnlocksAndBall30DoublesCoins()
        {
            Launch();
            PlayTutorial();
            // From here purchases report as paid. Previous from the first ball wraps round to Ball
            // (30), and buying it also grants 1000 coins.
            IxlatorIAPSDK.StandInSetPaid(true);
            Run("click StartUI.ShopBtn_OnClick", "click PurchaseView.Previous_OnClick", "click PurchaseView.Confirm_OnClick");
            Assert.True(Shop.Inst.GetItem("Ball (30)").IsActivated);
            Assert.Equal(1000, GameData.Inst.Coins);
            Assert.Contains("OnChargeSuccess", Log("talkingdata.log"));
            Run("click PurchaseView.Confirm_OnClick");
            PlainRoadsOnly();
            StartRound();
            // With Ball (30) in play, round coins come out even and add straight onto the 1000.
            Steer(8f);
            Assert.True(RoundData.Inst.Coins > 0);
            Assert.Equal(0, RoundData.Inst.Coins % 2);
            Assert.Equal(1000 + RoundData.Inst.Coins, GameData.Inst.Coins);
        }

        [Fact]
        public void EndScreen_ShareAndRate()
        {
            Launch();
            PlayTutorial();
            StartRound();
            Steer(1f);
            // Waiting 4 s after 1 s of steering ends the round. Share then sends the score
            // sentence together with the screenshot path.
            Run("wait 4", "click EndUI.ShareBtn_OnClick", "click EndUI.RateBtn_OnClick");
            string sdk = Log("ixlator.log");
            string picture = ScreenShotUtil.GetPicturePath();
            Assert.Contains("shareApp(I scored " + RoundData.Inst.Score + " rolling on the clouds. Can you beat me?, " + picture + ", Cloud Ball, https://apps.example.com/cloudball)", sdk);
            Assert.Contains("showRateApp(YOUR_APP_PACKAGE_NAME, YOUR_APP_STORE_ID)", sdk);
            Assert.Contains("{Name=UI_End_Share}", Log("talkingdata.log"));
        }

        [Fact]
        public void Themes_EachResetSwitchesToTheNextThemeValidForTheBall()
        {
            Launch();
            // m_GraphicConfigs is the list of themes that each reset steps through.
            var themes = Scene.SceneMgr.m_GraphicConfigs;
            // At launch, before the game's first switch, the scene's look is the first theme's.
            Assert.Equal(themes[0].m_CameraColor, Scene.SceneMgr.m_Camera.backgroundColor);
            Assert.Equal(themes[0].m_FogColor, RenderSettings.fogColor);
            Assert.Equal(themes[0].m_SkyColor, RenderSettings.ambientSkyColor);
            PlayTutorial();
            Assert.Equal(themes[0].m_CameraColor, Scene.SceneMgr.m_Camera.backgroundColor);
            Assert.Equal(themes[0].m_FogColor, RenderSettings.fogColor);
            StartRound();
            // Under theme 0 the newest normal tile uses the DayTile material.
            Assert.Equal("DayTile", Scene.Spawner.m_Pool.ActiveNormalTiles.Last().Renderer.sharedMaterial.name);
            // Ending the round and going home moves to theme 1.
            Run("wait 4", "click EndUI.StartBtn_OnClick", "wait 2");
            Assert.Equal(themes[1].m_CameraColor, Scene.SceneMgr.m_Camera.backgroundColor);

            // Ball (1) is not for the second theme: choosing it, and each later reset, skips that theme.
            Shop.Inst.GetItem("Ball (1)").IsActivated = true;
            // Confirming Ball (1) switches the theme at once, to 2. Later resets then run 0 and 2,
            // passing over theme 1 each time.
            Run("click StartUI.ShopBtn_OnClick", "click PurchaseView.Next_OnClick", "click PurchaseView.Confirm_OnClick");
            Assert.Equal(themes[2].m_CameraColor, Scene.SceneMgr.m_Camera.backgroundColor);
            PlayRoundToEnd();
            Run("click EndUI.StartBtn_OnClick", "wait 2");
            Assert.Equal(themes[0].m_CameraColor, Scene.SceneMgr.m_Camera.backgroundColor);
            PlayRoundToEnd();
            Run("click EndUI.StartBtn_OnClick", "wait 2");
            Assert.Equal(themes[2].m_CameraColor, Scene.SceneMgr.m_Camera.backgroundColor);
        }

        [Fact]
        public void Analytics_EveryEventIsRecorded()
        {
            Launch();
            PlayTutorial();
            PlayRoundToEnd();
            string log = Log("talkingdata.log");
            // The blank after the comma is an empty second argument.
            Assert.Contains("OnStart(YOUR_TALKINGDATA_APP_ID, )", log);
            Assert.Contains("TDGAAccount.SetAccountType(", log);
            Assert.Contains("TDGAMission.OnBegin(CloudBallRound)", log);
            Assert.Contains("TDGAMission.OnCompleted(CloudBallRound)", log);
            // The round that PlayRoundToEnd plays here is logged with duration 0, score 0 and the
            // default ball.
            Assert.Contains("OnEvent(Round, {Round_Duration=0, Round_Score=0, Round_Item=Ball (0)})", log);
            // The account id passed to the analytics log is the device id stored in the data
            // directory.
            string device = File.ReadAllText(System.IO.Path.Combine(Dir, "talkingdata.deviceid"));
            Assert.Contains("TDGAAccount.SetAccount(" + device + ")", log);
            // quit closes the analytics session, so OnEnd must be the last logged line.
            Run("quit");
            Assert.EndsWith("\nOnEnd()", Log("talkingdata.log").TrimEnd());
        }

        [Fact]
        public void Chinese_TextsFontsAndSpritesFollowTheSystemLanguage()
        {
            // LANG is set before Launch, and set back to English before the second Launch further
            // down.
            System.Environment.SetEnvironmentVariable("LANG", "zh_CN.UTF-8");
            Launch();
            Assert.Contains("NoAdsButton:NoAdsButtonCN", PanelLine("StartUI"));
            // Every shop text uses the Chinese font.
            Assert.All(Scene.Game.m_ShopTexts, t => Assert.Equal("ShopFontCN", t.font.name));
            Run("click StartUI.StartBtn_OnClick", "wait 2.6");
            Assert.Contains("Description=\"点击屏幕让球转向，别掉下去！\"", PanelLine("TutorialUI"));
            // One 3 s wait covers both the switch screen and the home screen that follow the
            // tutorial.
            Run("click TutorialUI.Panel_OnClicked", "wait 1.2", "click TutorialUI.Panel_OnClicked", "wait 3");
            PlayRoundToEnd();
            string end = PanelLine("EndUI");
            Assert.Contains("Best=\"最高分 0\"", end);
            Assert.Contains("ShareButton:ShareSpriteCN RateButton:RateSpriteCN", end);

            // In English no Chinese picture is on the end screen.
            System.Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            Launch();
            PlayRoundToEnd();
            Assert.DoesNotContain("CN", PanelLine("EndUI"));
        }
    }
}
