/*
 * Checks the rules underneath play by calling the generator, spawner, pool, round manager, config
 * and shop directly, and falls back to host commands only where a UI step is part of the rule.
 * Each test starts with Launch, so GameData.Inst, Shop.Inst and RoundMgr.Inst belong to a freshly
 * loaded game. Tests overwrite their fields to reach a case. Saving is checked by writing or
 * deleting files under Dir and relaunching.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TallaFen.Tools.IAP;
using TallaFen.Tools.Shop;
using UnityEngine;
using Xunit;

namespace CloudBall.Tests
{
    /// <summary>The rules the game rests on: road building, the pool, the round schedule, saving, the shop.</summary>
    public class RuleTests : GameTest
    {
        /// <summary>
        /// No road type in this set may directly follow any type in the set. After Normal, at least
        /// one of them must turn up within 100 draws.
        /// </summary>
        static readonly RoadType[] Restricted = { RoadType.Narrow, RoadType.Ramp, RoadType.DoubleNarrow, RoadType.BrokenNarrow };

        [Fact]
        public void Generator_NeverPutsARestrictedRoadAfterAnotherAndCopiesTemplates()
        {
            Launch();
            var generator = Scene.Generator;
            foreach (var previous in Restricted)
            {
                // One hundred draws for each previous type make it unlikely that a forbidden pair
                // slips through by chance.
                for (int i = 0; i < 100; i++) Assert.DoesNotContain(generator.CreatePathData(Vector3.zero, previous).RoadType, Restricted);
            }
            var afterNormal = Enumerable.Range(0, 100).Select(i => generator.CreatePathData(Vector3.zero, RoadType.Normal).RoadType).ToArray();
            Assert.Contains(afterNormal, Restricted.Contains);

            // Generating from z -100 to -20000 must give a chain whose pieces meet to two decimals
            // and whose last end reaches -20000 or beyond.
            var level = generator.GenerateData(new Vector3(0f, 0f, -100f), new Vector3(0f, 0f, -20000f));
            var pieces = level.Data;
            for (int i = 1; i < pieces.Length; i++)
            {
                Assert.False(pieces[i].RoadType == pieces[i - 1].RoadType && Restricted.Contains(pieces[i].RoadType));
                Assert.Equal(pieces[i - 1].EndPos.z, pieces[i].StartPos.z, 2);
            }
            Assert.True(pieces.Last().EndPos.z <= -20000f);
            // Templates keep a zero start after generation, so generated pieces are not made by
            // moving the templates themselves.
            Assert.All(generator.m_Templates, s => Assert.Equal(Vector3.zero, s.Template.Data.StartPos));
            // An end with z 0 against a start with z 0 is not ahead in negative z, and is rejected
            // with ArgumentException.
            Assert.Throws<ArgumentException>(() => generator.GenerateData(Vector3.zero, new Vector3(5f, 0f, 0f)));
        }

        [Fact]
        public void Generator_ReplaceStartRampPath_ReplacesOnlyRampSections()
        {
            Launch();
            var generator = Scene.Generator;
            // Start slot 0 holds the plain template and keeps the same object. Slot 1, the ramp,
            // is given m_RampPathBak.
            var plain = generator.m_StartTemplate[0].m_Template;
            generator.ReplaceStartRampPath();
            Assert.Same(plain, generator.m_StartTemplate[0].m_Template);
            Assert.Same(generator.m_RampPathBak, generator.m_StartTemplate[1].m_Template);
        }

        [Fact]
        public void Spawner_EachRoadTypeEndsWhereItsDataEnds()
        {
            Launch();
            var templates = Scene.Generator.m_Templates;
            // A Normal road between each restricted type keeps every build legal under the
            // no-repeat rule.
            foreach (var type in new[] { RoadType.Normal, RoadType.Narrow, RoadType.Normal, RoadType.Ramp, RoadType.Normal, RoadType.DoubleNarrow, RoadType.Normal, RoadType.BrokenNarrow })
            {
                // A single template with probability 1 makes the next piece built be of that type.
                Scene.Generator.m_Templates = new[] { new LevelSection { m_Template = templates.First(s => s.Template.Data.RoadType == type).m_Template, m_Probability = 1f } };
                Scene.Spawner.CreateObjects();
                Host.Wait(0.2f);
                // The in-use piece with the lowest end z is the one just built. The furthest
                // tile's far edge, its centre z minus half its length, must match that end to one
                // decimal.
                var data = UnityEngine.Object.FindObjectsOfType<Path>().Where(p => p.IsInUsing).Select(p => p.PathData).OrderBy(p => p.EndPos.z).First();
                var tile = Scene.Spawner.FurthestTile;
                Assert.Equal(type, data.RoadType);
                Assert.Equal(data.EndPos.z, tile.transform.position.z - tile.Length * 0.5f, 1);
            }
        }

        [Fact]
        public void Pool_GrowsWhenEmptyAndTakesEachObjectBackByType()
        {
            Launch();
            var pool = Scene.Spawner.m_Pool;
            // Thirty takes give thirty distinct tiles, and the pool then holds more than 30, so it
            // grew rather than handing out a tile twice.
            var tiles = Enumerable.Range(0, 30).Select(i => pool.GetNewNarrowTile()).ToArray();
            Assert.Equal(30, tiles.Distinct().Count());
            Assert.True(pool.NarrowTiles.Length > 30);

            var wall = pool.GetNewParallelWall();
            // Active lists read as null when empty, hence the null checks. Recycling a parallel
            // wall must leave the alternate walls' count unchanged.
            int alternate = pool.ActiveAlternateWalls == null ? 0 : pool.ActiveAlternateWalls.Length;
            pool.Recycle(wall);
            Assert.Null(pool.ActiveParallelWalls);
            Assert.Equal(alternate, pool.ActiveAlternateWalls == null ? 0 : pool.ActiveAlternateWalls.Length);
            // Recycled objects are parked at z 9999.
            Assert.Equal(9999f, wall.transform.position.z);
            pool.Recycle(tiles[0]);
            Assert.Equal(29, pool.ActiveNarrowTiles.Length);

            var broken = pool.GetNewBrokenNarrowPath();
            var tile = pool.GetNewNarrowTile();
            tile.transform.position = new Vector3(0f, 0f, -5000f);
            // A tile added to a broken path goes back with that path. The path returns from the
            // pool as the same object, with its furthest z reset to float.MaxValue.
            broken.AddLeftTile(tile);
            pool.Recycle(broken);
            Assert.False(tile.IsInUsing);
            Assert.Same(broken, pool.GetNewBrokenNarrowPath());
            Assert.Equal(float.MaxValue, broken.FurthestZ);
            // The double narrow path drawn from the pool is not a BrokenNarrowPath.
            Assert.IsNotType<BrokenNarrowPath>(pool.GetNewDoubleNarrowPath());
        }

        [Fact]
        public void RoundSchedule_PicksTheEndButtonByRoundAndCoins()
        {
            Launch();
            var data = GameData.Inst;
            // op sets the three counters and asks RoundMgr which end-screen button to show.
            Func<int, int, int, RoundEndOperationType> op = (sinceInstalled, rounds, coins) =>
            {
                data.RoundCountSinceInstalled = sinceInstalled;
                data.RoundCount = rounds;
                data.Coins = coins;
                return RoundMgr.Inst.GetOperation();
            };
            // Round counts 3 and 7 give HeroTrial, 4 gives video and 5 image ads, and 1 gives
            // None. At 500 coins or more the lottery takes precedence; 499 coins gives the gift
            // countdown instead.
            Assert.Equal(RoundEndOperationType.FirstGiftCoin, op(2, 1, 0));
            Assert.Equal(RoundEndOperationType.Lottery, op(3, 2, 500));
            Assert.Equal(RoundEndOperationType.ShowGiftCountdown, op(3, 2, 499));
            Assert.Equal(RoundEndOperationType.HeroTrial, op(9, 3, 0));
            Assert.Equal(RoundEndOperationType.ShowVideoAds, op(9, 4, 0));
            Assert.Equal(RoundEndOperationType.ShowImageAds, op(9, 5, 0));
            Assert.Equal(RoundEndOperationType.None, op(9, 1, 0));
            Assert.Equal(RoundEndOperationType.Lottery, op(9, 10, 600));
            Assert.Equal(RoundEndOperationType.ShowGiftCountdown, op(9, 6, 0));
            Assert.Equal(RoundEndOperationType.HeroTrial, op(9, 7, 0));

            // With Ball (2) owned, round 3 gives None unless coins allow the lottery. After a paid
            // NoAds, round 5's image ad also becomes None.
            Shop.Inst.GetItem("Ball (2)").IsActivated = true;
            Assert.Equal(RoundEndOperationType.None, op(9, 3, 0));
            Assert.Equal(RoundEndOperationType.Lottery, op(9, 3, 500));
            IxlatorIAPSDK.StandInSetPaid(true);
            Shop.Inst.NoAds();
            Assert.Equal(RoundEndOperationType.None, op(9, 5, 0));
        }

        [Fact]
        public void GiftCountdown_ShowsTheTimeLeftAndPaysFiftyOnceItIsOver()
        {
            Launch();
            PlayTutorial();
            // These counters lead to the gift countdown at this round's end.
            GameData.Inst.RoundCountSinceInstalled = 5;
            GameData.Inst.RoundCount = 1;
            PlayRoundToEnd();
            Assert.Equal(RoundEndOperationType.ShowGiftCountdown, RoundMgr.Inst.OperationType);
            // The countdown starts close to five minutes, and pressing early pays nothing. After
            // 290 s more it reads 00:00 and pays 50.
            Assert.Matches("GiftCountdown=\"04:[45][0-9]\"", PanelLine("EndUI"));
            Run("click EndUI.LotteryButton_OnClick");
            Assert.Equal(0, GameData.Inst.Coins);

            Run("wait 290");
            Assert.Contains("GiftCountdown=\"00:00\"", PanelLine("EndUI"));
            Run("click EndUI.LotteryButton_OnClick", "wait 4");
            Assert.Equal(50, GameData.Inst.Coins);
            Assert.Contains("GiftCoins=\"+50\"", PanelLine("EndUI"));
        }

        [Fact]
        public void Video_ShowsOnlyWhenReadyAndPaysItsReward()
        {
            Launch();
            PlayTutorial();
            GameData.Inst.RoundCountSinceInstalled = 5;
            // These counters lead to the video button. While no video is ready, pressing it logs
            // no video and pays nothing.
            GameData.Inst.RoundCount = 3;
            PlayRoundToEnd();
            Assert.Contains("LotteryButton:AdsSprite", PanelLine("EndUI"));
            Assert.Contains("GiftAds=\"WATCH A VIDEO\"", PanelLine("EndUI"));
            Run("click EndUI.LotteryButton_OnClick");
            Assert.DoesNotContain("showIncentivizedVideo", Log("ixlator.log"));
            Assert.Equal(0, GameData.Inst.Coins);

            // With a video ready the reward is between 150 and 200 coins, and the same amount is
            // shown on the end screen.
            GameData.Inst.RoundCount = 3;
            IxlatorIAPSDK.StandInSetVideoReady(true);
            Run("click EndUI.StartBtn_OnClick", "wait 2");
            PlayRoundToEnd();
            Run("click EndUI.LotteryButton_OnClick", "wait 3");
            Assert.InRange(GameData.Inst.Coins, 150, 200);
            Assert.Contains("GiftCoins=\"+" + GameData.Inst.Coins + "\"", PanelLine("EndUI"));

            // The following end shows no end button and logs no big ad.
            Run("click EndUI.StartBtn_OnClick", "wait 2");
            PlayRoundToEnd();
            Assert.DoesNotContain("LotteryButton:", PanelLine("EndUI"));
            Assert.DoesNotContain("showBigAd", Log("ixlator.log"));
        }

        [Fact]
        public void Config_SavesProgressSkinAndSoundButNotThisRunsRoundCount()
        {
            Launch();
            GameData.Inst.Coins = 42;
            GameData.Inst.BestScore = 7;
            // RoundCount 4 is saved but reloads as 0, while RoundCountSinceInstalled 9 is kept.
            GameData.Inst.RoundCount = 4;
            GameData.Inst.RoundCountSinceInstalled = 9;
            GameData.Inst.IsRampPathPlayed = true;
            AudioMgr.Inst.IsAudioOn = false;
            ConfigHelper.SaveConfig();
            // A tried ball, still locked, is not saved: the last owned ball in play is kept.
            Shop.Inst.ShowPurchaseUI(Shop.Inst.GetItem("Ball (2)"));
            Run("click PurchaseView.Confirm_OnClick");
            Assert.Equal("Ball (2)", Scene.Game.CurrentPlayingShopItem.Name);
            ConfigHelper.SaveConfig();
            Launch();
            Assert.Equal(new[] { 42, 7, 0, 9 }, new[] { GameData.Inst.Coins, GameData.Inst.BestScore, GameData.Inst.RoundCount, GameData.Inst.RoundCountSinceInstalled });
            Assert.True(GameData.Inst.IsRampPathPlayed);
            Assert.Equal("Ball (0)", Scene.Game.SelectedSkinName);
            Assert.Equal("Ball (0)", Scene.Game.CurrentPlayingShopItem.Name);

            // Without the config file, loading falls back to 0 coins.
            File.Delete(System.IO.Path.Combine(Dir, ConfigHelper.CONFIG_FILE_NAME));
            ConfigHelper.LoadConfig();
            Assert.Equal(0, GameData.Inst.Coins);
        }

        [Fact]
        public void Launch_SkinIsTheShopSelectionElseTheSavedNameElseARandomActivatedBall()
        {
            // Writes a game config that holds only a skin name, serialized with the same
            // XmlSerializer type the game uses.
            Action<string> saveSkin = name =>
            {
                using (var stream = File.Create(System.IO.Path.Combine(Dir, ConfigHelper.CONFIG_FILE_NAME)))
                    new XmlSerializer(typeof(ConfigHelper.Config)).Serialize(stream, new ConfigHelper.Config { SkinName = name });
            };
            // Writes the shop config with a selected name and a list of activated balls.
            Action<string, string[]> saveShop = (selected, activated) =>
            {
                using (var stream = File.Create(System.IO.Path.Combine(Dir, Shop.CONFIG_FILE_NAME)))
                    new XmlSerializer(typeof(Shop.Config)).Serialize(stream, new Shop.Config { Selected = selected, Activated = activated.ToList() });
            };
            // The files are written before any Launch, so the directory is created first.
            Directory.CreateDirectory(Dir);
            saveShop(null, new[] { "Ball (3)", "Ball (4)" });
            saveSkin("Ball (6)");
            Launch();
            // With no shop selection the saved skin name is used, even though Ball (6) is not in
            // the activated list.
            Assert.Equal("Ball (6)", Scene.Game.CurrentShopItem.Name);

            // A shop selection takes precedence over the saved skin name.
            saveShop("Ball (4)", new[] { "Ball (3)", "Ball (4)" });
            Launch();
            Assert.Equal("Ball (4)", Scene.Game.CurrentShopItem.Name);

            // With neither a selection nor a name, Ball (3) is expected here out of the activated
            // Ball (3) and Ball (8).
            saveShop(null, new[] { "Ball (3)", "Ball (8)" });
            saveSkin(null);
            Launch();
            Assert.Equal("Ball (3)", Scene.Game.CurrentShopItem.Name);
            Shop.Inst.GetItem("Ball (8)").IsActivated = true;
            Run("click StartUI.ShopBtn_OnClick");
            // Five Next clicks from Ball (3) reach Ball (8). Confirming it changes the current
            // item, while the ball in play stays Ball (3).
            for (int i = 0; i < 5; i++) Run("click PurchaseView.Next_OnClick");
            Run("click PurchaseView.Confirm_OnClick");
            Assert.Equal("Ball (8)", Scene.Game.CurrentShopItem.Name);
            Assert.Equal("Ball (3)", Scene.Game.CurrentPlayingShopItem.Name);
        }

        [Fact]
        public void Shop_UnpaidStaysLockedPaidNoAdsRemovesAdsAndLotteryDrawsOnlyLockedLotteryBalls()
        {
            Launch();
            bool? answer = null;
            // Records the paid flag of the latest purchase reply.
            Shop.Inst.purchaseReturned += (id, paid) => answer = paid;
            // Unpaid: Ball (30) stays locked with no coins, and neither No Ads nor Restore
            // switches anything on or logs a charge.
            Run("click StartUI.ShopBtn_OnClick", "click PurchaseView.Previous_OnClick", "click PurchaseView.Confirm_OnClick", "click PurchaseView.Cancel_OnClick");
            Assert.False(Shop.Inst.GetItem("Ball (30)").IsActivated);
            Assert.Equal(0, GameData.Inst.Coins);
            Run("click StartUI.AdsBtn_OnClick", "click StartUI.SettingsBtn_OnClick", "click SettingsUI.RestoreBtn_OnClick");
            Assert.False(answer);
            Assert.False(Shop.Inst.IsNoAds);
            Assert.DoesNotContain("OnChargeSuccess", Log("talkingdata.log"));

            // Once paid, No Ads hides its button and removes the banner. After a relaunch no
            // banner is set up even past 11 s.
            IxlatorIAPSDK.StandInSetPaid(true);
            Run("click SettingsUI.BackBtn_OnClick", "click StartUI.AdsBtn_OnClick");
            Assert.True(answer);
            Assert.DoesNotContain("NoAdsButton", PanelLine("StartUI"));
            Assert.Contains("removeBanner()", Log("ixlator.log"));
            Launch();
            Assert.True(Shop.Inst.IsNoAds);
            Run("wait 11");
            Assert.DoesNotContain("initBannerAndInterstitial", Log("ixlator.log"));

            // The first round of draws unlocks one lottery ball, and the second leaves no locked
            // lottery ball. A further draw shows empty result text, with three balls activated in
            // all.
            Shop.Inst.ShowLotteryUI();
            Run("click LotteryView.Confirm_OnClick", "click LotteryView.Confirm_OnClick", "click LotteryView.Cancel_OnClick");
            Assert.Single(Shop.Inst.GetItem(ItemUnlockType.Lottery, true));
            Shop.Inst.ShowLotteryUI();
            Run("click LotteryView.Confirm_OnClick", "click LotteryView.Share_OnClick");
            Assert.Null(Shop.Inst.GetItem(ItemUnlockType.Lottery, false));
            Shop.Inst.ShowLotteryUI();
            Run("click LotteryView.Confirm_OnClick");
            Assert.Equal(string.Empty, Shop.Inst.m_LotteryView.m_ResultText.text);
            Assert.Equal(3, Shop.Inst.Items.Count(i => i.IsActivated));
            Assert.Contains("shareApp(Cloud Ball, , Cloud Ball,", Log("ixlator.log"));
        }

        [Fact]
        public void Pause_IsIgnoredInTheTutorialAndOnTheHomeScreen()
        {
            Launch();
            // Pausing on the home screen and during the tutorial leaves the time scale at 1 and
            // shows no pause button.
            Run("pause", "resume", "wait 0.1");
            Assert.Equal(1f, Time.timeScale);
            Run("click StartUI.StartBtn_OnClick", "wait 2.2", "pause", "resume", "wait 0.1");
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("PauseButton", PanelLine("RoundUI"));
        }
    }
}
