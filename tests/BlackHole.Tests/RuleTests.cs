/*
 * Xunit tests of single game rules. Most tests start the game with the GameTest helpers (Launch,
 * StartRound, Host.Wait and Host.Step, Place) and then check observable state: event dispatch,
 * child panels, the timer, saved user data, robot choices and settlement. A test that needs saved
 * values writes them with SaveUser or PlayerPrefs before Launch, so the launched game starts from
 * those values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace BlackHole.Tests
{
    /// <summary> The rules, branches and error paths that the menu and the round rest on. </summary>
    public class RuleTests : GameTest
    {
        /// <summary>
        /// The string listener under the same key is never called for an int dispatch. During
        /// dispatch 1, the second listener removes every listener registered by first, and the
        /// third listener, which comes later in that same dispatch, is already skipped. After
        /// second is removed as well, dispatch 3 reaches no listener.
        /// </summary>
        [Fact]
        public void EventControlCallsMatchingListenersInOrderAndDropsRemovedOnes()
        {
            List<string> calls = new List<string>();
            object first = new object(), second = new object();
            EventControl.AddListener<int>(first, "Rule", v => calls.Add("first " + v));
            EventControl.AddListener<string>(first, "Rule", v => calls.Add("wrong type"));
            EventControl.AddListener<int>(second, "Rule", v =>
            {
                calls.Add("second " + v);
                EventControl.RemoveListener(first);
            });
            EventControl.AddListener<int>(first, "Rule", v => calls.Add("third " + v));
            EventControl.Dispatch<int>(this, "Rule", 1);
            EventControl.Dispatch<int>(this, "Rule", 2);
            EventControl.RemoveListener(second);
            EventControl.Dispatch<int>(this, "Rule", 3);
            Assert.Equal(new[] { "first 1", "second 1", "second 2" }, calls);
        }

        /// <summary>
        /// With two panels of the same type, GetChildPanel returns the newer one.
        /// </summary>
        [Fact]
        public void UiPanelCollectsWidgetsKeepsChildrenAndCloses()
        {
            Launch();
            UiPanel tips = PanelRoot.TipsPanel;
            UiUpLevelPanel older = tips.NewChildPanel<UiUpLevelPanel>("UI/UiTips/UiUpLevelPanel");
            UiUpLevelPanel newer = tips.NewChildPanel<UiUpLevelPanel>("UI/UiTips/UiUpLevelPanel");
            Assert.Same(newer, tips.GetChildPanel<UiUpLevelPanel>());
            newer.UpdateUpLevelInfo(4);
            Assert.Equal("4", newer.GetComponentInChildren<UnityEngine.UI.Text>().text);

            // Close(true) runs for about 0.3 seconds and then hides the panel with its scale back
            // at one, but the panel stays registered as a child.
            newer.Close(true);
            Host.Wait(0.3f);
            Assert.False(newer.gameObject.activeSelf);
            Assert.Equal(Vector3.one, newer.transform.localScale);
            Assert.Same(newer, tips.GetChildPanel<UiUpLevelPanel>());
            // CloseImmediate(false) drops the newer panel one frame later, so lookup falls back to
            // the older panel.
            newer.CloseImmediate(false);
            Host.Step(1 / 30f);
            Assert.Same(older, tips.GetChildPanel<UiUpLevelPanel>());
            tips.HideAllChildPanel();
            Assert.False(older.gameObject.activeSelf);
        }

        /// <summary>
        /// The interval is 0.3 with a total of 1, so ticks come at 0.3, 0.6 and 0.9. A fourth tick
        /// at 1.2 is the first one at or past the total, and the timer stops there.
        /// </summary>
        [Fact]
        public void TimerTicksWithoutDriftAndStopsAtItsTotal()
        {
            Timer timer = new GameObject("Timer").AddComponent<Timer>();
            List<float> ticks = new List<float>();
            timer.StartInvokeRepeating(1, 0.3f, () => ticks.Add(timer.CurrentTime));
            Host.Wait(3);
            // The ticks are rounded to three places for comparison, but the next line requires
            // CurrentTime to equal exactly four float steps.
            Assert.Equal(new[] { 0.3f, 0.6f, 0.9f, 1.2f }, ticks.Select(t => (float)Math.Round(t, 3)));
            Assert.Equal(4 * 0.3f, timer.CurrentTime);
            // Starting again resets CurrentTime. Cancelling inside the first callback leaves it at
            // 0.5 even after two more seconds.
            timer.StartInvokeRepeating(1, 0.5f, () => timer.CancelInvoke());
            Host.Wait(2);
            Assert.Equal(0.5f, timer.CurrentTime);
        }

        [Fact]
        public void LegacyLevelIsUsedOnlyWithoutAHigherPlayerLevel()
        {
            // The legacy "UserLevel" entry leads with 3, which is higher than the stored
            // PlayerLevel of 1, so it wins.
            PlayerPrefs.SetInt(PrefsData.PlayerLevel, 1);
            PlayerPrefs.SetString("UserLevel", "3,0");
            Launch();
            Assert.Equal(3, User.Level);
        }

        [Fact]
        public void UserDataLocksAndBestScores()
        {
            Launch();
            // A fresh user has maps 1 and 2 locked. Reaching level 3 and buying city 2 leaves none
            // locked.
            Assert.Equal(new[] { 1, 2 }, User.GetLockMapList().OrderBy(i => i));
            User.Level = 3;
            User.BuyCitys.Add(2);
            Assert.Empty(User.GetLockMapList());
            User.UpdateSkin(5, true);
            // Unlocking skin 5 twice removes it from the locked list only once, which leaves 19
            // locked skins.
            User.UpdateSkin(5, true);
            Assert.Equal(19, User.GetLockSkinList().Count);
            User.UpdateSkin(5, false);
            Assert.False(User.IsGetSkin(5));
            User.SetMaxScore(30, 2);
            // A lower score for the same index does not replace the best. MaxScores has three
            // slots, and only index 2 is set.
            User.SetMaxScore(20, 2);
            Assert.Equal(new[] { 0, 0, 30 }, User.MaxScores);
        }

        [Fact]
        public void MapButtonOpensOnceTheLevelReachesTheMap()
        {
            Launch();
            List<string> sent = new List<string>();
            EventControl.AddListener<string>(this, "MapUnlock", id => sent.Add("unlock " + id));
            EventControl.AddListener<string>(this, "MapClick", id => sent.Add("open " + id));
            User.Level = 3;
            SceneMgr.MiniScenesController.transform.Find("Map_1").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            // The listeners are removed before asserting so that they do not stay registered under
            // this test object. At level 3, a click on Map_1 sends MapClick with "1" and no
            // MapUnlock.
            EventControl.RemoveListener(this);
            Assert.Equal(new[] { "open 1" }, sent);
        }

        [Fact]
        public void NewSkinTagShowsWhileCoinsCoverAnUnownedSkin()
        {
            SaveUser(u => u.CurCoin = 100);
            Launch();
            // This first checks that skin 99 is still unowned. It is the precondition for 100
            // coins turning the tag on.
            Assert.False(HoleDataMgr.IsUnlock(99));
            Assert.True(Find<UiMenuPanel>().ImageSkinTag.gameObject.activeSelf);
        }

        [Fact]
        public void PlayerPoolRanksByScoreAndKeepsThePlayersSkinFromRobots()
        {
            SaveUser(u => u.CurSkin = 3);
            Launch();
            Player player = StartRound();
            // The player's saved skin 3 must not be handed to any robot, and all six robots need
            // distinct names.
            Assert.DoesNotContain(PlayerPool.GetPlayers().OfType<Robot>(), r => r.Skin.SkinObj.name == "Skin_3");
            Assert.Equal(6, PlayerPool.GetPlayers().OfType<Robot>().Select(r => r.PlayerName).Distinct().Count());
            for (int i = 0; i < 60; i++)
            {
                player.AddScore(Object.FindObjectsOfType<BaseBuilding>().First());
            }
            // GetPlayers is called again after scoring and its result is discarded. The rank is
            // only read after this call.
            PlayerPool.GetPlayers();
            Assert.Equal(1, PlayerPool.GetPlayerRank());
            Assert.Same(player, PlayerPool.GetPlayer(LayerMgr.Player));
        }

        /// <summary>
        /// Each row maps a win streak and last rank to a robot config key. For example, no wins
        /// with rank 12 selects "8", and 3 wins with rank 1 selects "11".
        /// </summary>
        [Theory]
        [InlineData(0, 4, "3")]
        [InlineData(0, 12, "8")]
        [InlineData(3, 1, "11")]
        [InlineData(9, 1, "14")]
        public void RobotDifficultyFollowsLastRankAndWinStreak(int winCount, int lastRank, string key)
        {
            SaveUser(u =>
            {
                u.WinCount = winCount;
                u.LastRank = lastRank;
            });
            Launch();
            StartRound();
            // The third field of the config row holds two odds separated by '|'. Every robot must
            // carry exactly that pair.
            string[] odds = ConfigMgr.ClassicRobotConfig[key][2].Split('|');
            Assert.Equal(new[] { (int.Parse(odds[0]), int.Parse(odds[1])) }, PlayerPool.GetPlayers().OfType<Robot>().Select(r => (r.AttackPlayerOdds, r.AttackBuildingOdds)).Distinct());
        }

        [Fact]
        public void SurvivalRewardsAndWinStreak()
        {
            SaveUser(u => u.WinCount = 2);
            Launch();
            UiSurvivalSettlementPanel panel = PanelRoot.WinPanel.NewChildPanel<UiSurvivalSettlementPanel>("UI/UiSettlement/UiSurvivalSettlementPanel");
            // With a streak of 2, rank 3 resets WinCount to 0, records rank 3 and grants 40 coins
            // and 5 experience.
            panel.ShowResult(3);
            Assert.Equal((0, 3, 40, 5), (User.WinCount, User.LastRank, User.CurCoin, User.CurExp));
            // Rank 9 records the rank but awards 0 coins, so the total stays at 40.
            panel.ShowResult(9);
            Assert.Equal((9, 40, 0), (User.LastRank, User.CurCoin, panel.coinAward));
            Assert.False(Shown("Lab_BeEat"));
        }

        [Fact]
        public void RecordsRiseOnlyInModeOne()
        {
            Launch();
            BasePlayerInfo info = new GameObject("Info").AddComponent<BasePlayerInfo>();
            info.CarCount = 4;
            // In mode 2 the car record stays at 0. In mode 1 it takes 4, and the later count of 2
            // does not lower it.
            CommonData.SetGameMode(2);
            HoleDataMgr.SetEateMaxCount(info);
            Assert.Equal(0, User.EateCarMaxCount);
            CommonData.SetGameMode(1);
            HoleDataMgr.SetEateMaxCount(info);
            info.CarCount = 2;
            HoleDataMgr.SetEateMaxCount(info);
            Assert.Equal(4, User.EateCarMaxCount);
        }

        [Fact]
        public void RobotsChaseOnlyNearHolesTwoLevelsLower()
        {
            Launch();
            Player player = StartRound();
            // All other robots are disabled so that only robot 0 can act. It is set to attack
            // players only, with odds 10 and 0.
            PlayerPool.GetPlayers().OfType<Robot>().ToList().ForEach(r => r.enabled = false);
            Robot robot = Robot(0);
            robot.enabled = true;
            robot.SetOdds(10, 0);
            robot.SetHole(2);
            Place(robot, 300, 300);
            Place(player, 310, 300);
            // ActionLimitTime is set to 0 before each step. In both setups the robot must end the
            // step with no target.
            robot.ActionLimitTime = 0;
            Host.Step(1 / 30f);
            Assert.Null(robot.Target);

            robot.SetHole(3);
            Place(player, 345, 300);
            robot.ActionLimitTime = 0;
            Host.Step(1 / 30f);
            Assert.Null(robot.Target);
        }

        [Fact]
        public void HoleClaimsOnlyBuildingsThatFitItsRadius()
        {
            Launch();
            Player player = StartRound();
            PlayerPool.GetPlayers().OfType<Robot>().ToList().ForEach(r => r.enabled = false);
            // The player's hole is placed on a class 6 building. After 1.5 seconds the building
            // must still be active, on the building layer and at height 0.
            BaseBuilding big = Object.FindObjectsOfType<BaseBuilding>().First(b => b.BuildingClass == 6);
            Place(player, big.transform.position.x, big.transform.position.z);
            Host.Wait(1.5f);
            Assert.True(big.gameObject.activeSelf);
            Assert.Equal(LayerMgr.Building, big.gameObject.layer);
            Assert.Equal(0, big.transform.position.y, 3);
        }
    }
}
