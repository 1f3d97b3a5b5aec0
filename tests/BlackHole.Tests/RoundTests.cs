/*
 * Plays whole rounds through the test host. A test launches the game, clicks a map, and waits just
 * over 2 seconds of loading and 3 of countdown. It then places holes, robots, cars and buildings
 * by hand and steps frames to check swallowing, death and return, the round's end, the result
 * panels and the rewards saved in UserData. FreezeRobots disables every robot where only the test
 * should move things. The active scene's name and the pool's player count tell which map and mode
 * are running.
 */
using System.Linq;
using Example;
using SoulEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace BlackHole.Tests
{
    /// <summary> A round: map choice, countdown, moving, robots, swallowing, endings, results. </summary>
    public class RoundTests : GameTest
    {
        /// <summary>
        /// A disabled robot no longer gets its per-frame updates, so positions change only where
        /// the test places them.
        /// </summary>
        static void FreezeRobots()
        {
            PlayerPool.GetPlayers().OfType<Robot>().ToList().ForEach(r => r.enabled = false);
        }

        /// <summary>
        /// The grey effect on the scene camera is expected to be on while a round's result shows,
        /// and off again in the next round or back at the menu.
        /// </summary>
        static bool Grey => SceneMgr.Instance.FollowCamera.SceneCamera.GetComponent<GreyShaderController>().enabled;

        [Fact]
        public void OpenMapStartsARound()
        {
            Launch();
            Click("Map_0");
            Assert.Equal("City", SceneManager.GetActiveScene().name);
            Assert.True(Shown("Lab_Loading"));
            Assert.Equal(("City", true, false), (Text("Lab_Loading"), Shown("Obj_ModeTag1"), Shown("Obj_ModeTag2")));
            Assert.False(Shown("Map_0"));
            Host.Wait(2.1f);
            Assert.False(Shown("Lab_Loading"));
            Assert.NotNull(Find<UiPlayPanel>());
            Assert.Equal(7, PlayerPool.GetPlayers().Count);
            Assert.Equal(MultiLanguageMgr.GetText(10011), SceneMgr.Instance.Player.PlayerName);
        }

        [Fact]
        public void LockedMapOpensTheUnlockPanelAndCanBeBought()
        {
            SaveUser(u => u.CurCoin = 900);
            Launch();
            Click("Map_2");
            // A locked map stays in the menu scene, named game, and opens the unlock panel with
            // its price.
            Assert.Equal("game", SceneManager.GetActiveScene().name);
            Assert.Equal("1000", Text("Lab_Price"));
            Click("Btn_Buy");
            // 900 coins against a price of 1000 buys nothing; with 1200 the map is bought and 1200
            // - 1000 = 200 remain.
            Assert.False(User.IsBuyCity(2));
            User.CurCoin = 1200;
            Click("Btn_Buy");
            Assert.True(User.IsBuyCity(2));
            Assert.Equal("200", Text("Lab_Coin"));
            Assert.False(SceneMgr.MiniScenesController.transform.Find("Map_2").Find("Lock").gameObject.activeSelf);
            Click("Map_2");
            Assert.Equal("Christmas", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void StartCountdown()
        {
            Launch();
            Click("Map_0");
            Host.Wait(2.1f);
            Assert.Equal("3", Text("Lab_StartGameDownTime"));
            Assert.False(SceneMgr.Instance.Player.IsGameStart);
            Host.Wait(3.1f);
            Assert.True(SceneMgr.Instance.Player.IsGameStart);
            Assert.False(Shown("Lab_StartGameDownTime"));
            Host.Wait(1);
            // One second into play the clock reads 119, so a round lasts 120 seconds; that is why
            // later tests end rounds with Wait(121).
            Assert.Equal("119", Text("Lab_Time"));
        }

        [Fact]
        public void JoystickMovesThePlayerAndCamera()
        {
            Launch();
            Player player = StartRound();
            Vector3 start = player.transform.position;
            Input.SetMouse(true, new Vector3(100, 100, 0));
            Host.Step(1 / 30f);
            // A press at (100, 100) held for one frame, then dragged to (100, 200): a drag
            // straight up the screen.
            Input.SetMouse(true, new Vector3(100, 200, 0));
            Host.Wait(1);
            // A second of holding moves the player 9 to 10.5 units along +z and not at all along
            // x.
            Assert.InRange(player.transform.position.z - start.z, 9, 10.5f);
            Assert.Equal(start.x, player.transform.position.x, 2);
            Assert.Equal(player.transform.position, SceneMgr.Instance.FollowCamera.transform.position);
            Assert.Equal(-90, player.Skin.TrRotate.localEulerAngles.y, 2);
        }

        [Fact]
        public void RobotsWalkAndChaseBuildingsAndSmallerHoles()
        {
            Launch();
            Player player = StartRound();
            Robot robot = Robot(0);
            Vector3 before = robot.transform.position;
            Host.Wait(1);
            Assert.NotEqual(before, robot.transform.position);

            Vector3 big = Object.FindObjectsOfType<BaseBuilding>().First(b => b.BuildingClass == 6).transform.position;
            Place(robot, big.x + 1, big.z);
            // One unit from a class 6 building, SetOdds(0, 10) with no action delay makes the next
            // frame pick a building target that fits the robot's radius. That target is then
            // locked in BuildingPool.
            robot.SetOdds(0, 10);
            robot.ActionLimitTime = 0;
            Host.Step(1 / 30f);
            Assert.True(robot.Target.GetComponent<BaseBuilding>().EatedSize <= robot.HoleRadius);
            Assert.Contains(robot.Target, BuildingPool.LockBuildings);

            robot.SetHole(3);
            Place(player, robot.transform.position.x + 10, robot.transform.position.z);
            // After SetOdds(10, 0) and a level-3 hole, the target is a hole below level 2.
            robot.SetOdds(10, 0);
            robot.ActionLimitTime = 0;
            Host.Step(1 / 30f);
            Assert.True(robot.Target.GetComponent<BasePlayer>().HoleLevel < 2);
        }

        [Fact]
        public void SwallowingBuildingsScoresAndGrows()
        {
            Launch();
            Player player = StartRound();
            FreezeRobots();
            BaseBuilding building = Object.FindObjectsOfType<BaseBuilding>().First(b => b.BuildingClass == 1);
            // 0.9 units from a class 1 building, 1.5 seconds is enough for the building to be
            // swallowed and deactivated, scoring 1 and one person.
            Place(player, building.transform.position.x + 0.9f, building.transform.position.z);
            Host.Wait(1.5f);
            Assert.False(building.gameObject.activeSelf);
            Assert.Equal((1, 1), (player.Score, player.PeopleCount));

            for (int i = 0; i < 9; i++)
            {
                // Nine more scores make ten in all, which is expected to reach level 2: radius 2,
                // speed 10.5 and scale 2 on every axis.
                player.AddScore(building);
            }
            Assert.Equal((2, 2f, 10.5f), (player.HoleLevel, player.HoleRadius, player.MoveSpeed));
            Assert.Equal(Vector3.one * 2, player.transform.localScale);
            Host.Wait(0.5f);
            Camera camera = SceneMgr.Instance.FollowCamera.SceneCamera;
            // Half a second later the camera is expected at height 20, 15 back and a 62-degree
            // field of view.
            Assert.Equal((20f, -15f, 62f), (camera.transform.localPosition.y, camera.transform.localPosition.z, camera.fieldOfView));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void SwallowingHoles(int mode)
        {
            SaveUser(u => u.GameModel = mode);
            Launch();
            Player player = StartRound();
            FreezeRobots();
            Robot robot = Robot(0);
            Place(player, 100, 100);
            // Half a unit apart at their starting levels, the robot survives a frame; after the
            // player's SetHole(2), one frame swallows it.
            Place(robot, 100.5f, 100);
            Host.Step(1 / 30f);
            Assert.False(robot.IsDead);
            player.SetHole(2);
            Host.Step(1 / 30f);
            Assert.True(robot.IsDead);
            Assert.Equal(1, player.KillCount);
            Assert.False(robot.Skin.SkinObj.activeSelf);
            Place(player, 150, 150);
            // With the player moved away, 5.1 seconds brings the robot back alive and visible only
            // in mode 1.
            Host.Wait(5.1f);
            Assert.Equal(mode == 1, robot.gameObject.activeSelf && !robot.IsDead && robot.Skin.SkinObj.activeSelf);
        }

        [Fact]
        public void PlayerEatenInModeOneComesBack()
        {
            Launch();
            Player player = StartRound();
            Robot robot = Robot(0);
            robot.SetHole(3);
            // A car the player has claimed drives on once the player is eaten.
            CarActor car = Object.FindObjectOfType<CarActor>();
            Place(robot, 200, 200);
            Place(player, 100, 100);
            // Put 1.3 units from the player, the car takes on the player's layer within two
            // frames.
            car.transform.position = new Vector3(101.3f, 0, 100);
            Host.Wait(2 / 30f);
            Assert.Equal(player.gameObject.layer, car.gameObject.layer);
            // The level-3 robot 2.8 units away swallows the player in one frame, and the
            // Resurrection object shows.
            Place(robot, 97.2f, 100);
            Host.Step(1 / 30f);
            Assert.True(player.IsDead);
            Assert.True(player.transform.Find("Resurrection").gameObject.activeSelf);
            Place(robot, 200, 200);
            // After 5.1 seconds away from the robot the player is back. The car is on the building
            // layer again and has driven on along z, and the play panel remains.
            Host.Wait(5.1f);
            Assert.False(player.IsDead || player.transform.Find("Resurrection").gameObject.activeSelf);
            Assert.Equal(LayerMgr.Building, car.gameObject.layer);
            Assert.InRange(car.transform.position.z, 101, 111);
            Assert.NotNull(Find<UiPlayPanel>());
        }

        [Fact]
        public void ModeOneEndRanksRewardsAndRecords()
        {
            Launch();
            Player player = StartRound();
            Host.Wait(121);
            Assert.Null(Find<UiPlayPanel>());
            Assert.NotNull(Find<UiSettlementPanel>());
            Assert.True(Grey);
            // The test takes the pool's order as the final ranking.
            int rank = PlayerPool.GetPlayers().IndexOf(player) + 1;
            Assert.Equal(rank, User.LastRank);
            // Coins come from the third entry of RewardXing's row for the rank, and experience
            // from 20, 10, 5, 2, 2, 1, 1 by rank; rank 3 gives 5.
            Assert.Equal(int.Parse(ConfigMgr.RewardXing[rank.ToString()][2]), User.CurCoin);
            Assert.Equal(new[] { 20, 10, 5, 2, 2, 1, 1 }[rank - 1], User.CurExp);
            Assert.Equal((1, player.Score), (User.PlayGameCount, User.MaxScores[0]));
            Assert.Equal((player.LouCount, player.KillCount), (User.EateLouMaxCount, User.KillMaxCount));
            Assert.Equal(MultiLanguageMgr.GetText(50000 + rank), Text("Lab_Title"));
            Assert.False(Shown("Btn_Continue"));
            Host.Wait(1.6f);
            Assert.True(Shown("Btn_Continue") && Shown("Btn_Return"));
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, false)]
        [InlineData(false, true)]
        public void ModeTwoEndShowsSurvivalResult(bool eaten, bool timeOut)
        {
            SaveUser(u => u.GameModel = 2);
            Launch();
            Player player = StartRound();
            Assert.Equal(10, PlayerPool.GetPlayers().Count);
            FreezeRobots();
            Robot robot = Robot(0);
            // Three endings: eaten by a level-3 robot, time out with one robot given 20 scores, or
            // every robot deactivated so the player is left alone.
            if (eaten)
            {
                robot.enabled = true;
                robot.SetHole(3);
                Place(robot, 100, 100);
                Place(player, 100.5f, 100);
            }
            else if (timeOut)
            {
                Enumerable.Range(0, 20).ToList().ForEach(i => robot.AddScore(Object.FindObjectsOfType<BaseBuilding>().First()));
                Host.Wait(121);
            }
            else
            {
                PlayerPool.GetPlayers().OfType<Robot>().ToList().ForEach(r => r.gameObject.SetActive(false));
            }
            Host.Step(1 / 30f);
            Assert.NotNull(Find<UiSurvivalSettlementPanel>());
            // Eaten, the player is last of ten with no coins and no win; otherwise first, with 100
            // coins and one win.
            Assert.Equal(eaten ? "10" : "1", Text("Lab_Rank"));
            Assert.Equal(eaten ? 0 : 100, User.CurCoin);
            Assert.Equal(eaten ? 0 : 1, User.WinCount);
            Assert.Equal(MultiLanguageMgr.GetText(eaten ? 51003 : 51004), Text("Lab_Title"));
            Assert.Equal(eaten, Shown("Lab_BeEat") && Text("Lab_BeEat").Contains($"<color=#{robot.HoleColor}><size=60>{robot.PlayerName}</size>"));
        }

        [Fact]
        public void ResultButtonsDoubleCoinsContinueAndReturn()
        {
            Launch();
            StartRound();
            AdsManager.Instance.SetReadyForTest(true);
            Host.Wait(121);
            int coins = User.CurCoin;
            Click("Btn_LookAt");
            // With ads ready, Btn_LookAt doubles the round's coins and counts one award; the label
            // shows only the added part, as in 30 becoming 60 under +30.
            Assert.Equal((2 * coins, 1), (User.CurCoin, User.DoubleCoinAwardCount));
            Assert.Equal("+" + coins, Text("Lab_Coin"));
            Assert.False(Shown("Btn_LookAt"));
            Host.Wait(1.6f);
            Click("Btn_Continue");
            Assert.Null(Find<UiSettlementPanel>());
            Host.Wait(2.1f);
            Assert.NotNull(Find<UiPlayPanel>());
            // p => p uses Unity's object test, so only players whose objects still exist count:
            // seven again in the next round.
            Assert.Equal(7, PlayerPool.GetPlayers().Count(p => p));
            Assert.False(Grey);

            // 125 seconds ends the second round; Return goes back to the menu scene, and 10.1
            // seconds later the pool is empty.
            Host.Wait(125);
            Click("Btn_Return");
            Host.Wait(10.1f);
            Assert.Equal("game", SceneManager.GetActiveScene().name);
            Assert.Null(Find<UiSettlementPanel>());
            Assert.True(Shown("Map_0") && !Grey);
            Assert.Empty(PlayerPool.GetPlayers());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TrialSkinOffer(bool watch)
        {
            AdsManager.Instance.SetReadyForTest(true);
            // A count of 3 makes the map click show a trial-skin offer first, still in the menu
            // scene.
            CommonData.PlaySkinGameCount = 3;
            Launch();
            Click("Map_0");
            Assert.Equal("game", SceneManager.GetActiveScene().name);
            Click(watch ? "Btn_Get" : "Btn_Close");
            Assert.Equal("City", SceneManager.GetActiveScene().name);
            Assert.Equal(watch, CommonData.IsTryUsingSkin);
            Host.Wait(2.1f);
            // Watching plays the round with TryUsingSkinId, declining plays it with skin 0; the
            // saved skin is 0 either way.
            int skin = watch ? CommonData.TryUsingSkinId : 0;
            Assert.Equal("Skin_" + skin, SceneMgr.Instance.Player.Skin.SkinObj.name);
            Assert.Equal(0, User.CurSkin);
        }

        [Fact]
        public void TrialMapOffer()
        {
            AdsManager.Instance.SetReadyForTest(true);
            CommonData.PlayMapGameCount = 2;
            CommonData.IsTryUsingSkin = true;
            Launch();
            // After the Ads_TryPlayMap event, Btn_Get starts a locked map on trial and clears the
            // trial skin.
            EventControl.Dispatch<string, bool>(this, "Ads_TryPlayMap", "ditushiwan", false);
            Click("Btn_Get");
            Assert.True(CommonData.IsTryLockMap && !CommonData.IsTryUsingSkin);
            Assert.Contains(SceneManager.GetActiveScene().name, new[] { "Jurassic", "Christmas" });
            Host.Wait(2.1f);
            Assert.NotNull(Find<UiPlayPanel>());
        }

        [Fact]
        public void CameraFadesBuildingsAndPointsArrowsAtRivals()
        {
            Launch();
            Player player = StartRound();
            FreezeRobots();
            Robot robot = Robot(0);
            Place(player, 100, 100);
            // Camera root on the player at (100, 100), the robot 100 units ahead, and a class 6
            // building 3 units behind.
            SceneMgr.Instance.FollowCamera.transform.position = player.transform.position;
            Place(robot, 100, 200);
            BaseBuilding building = Object.FindObjectsOfType<BaseBuilding>().First(b => b.BuildingClass == 6);
            building.transform.position = new Vector3(100, 0, 97);
            Host.Wait(0.2f);
            // Exactly one Image on the canvas carries the robot's skin colour: its arrow.
            Image arrow = UiRoot.uiRoot.UiCanvas.GetComponentsInChildren<Image>().Single(i => i.color.Equals(robot.SkinColor));
            Assert.True(arrow.gameObject.activeInHierarchy);
            Assert.Equal("Mobile/Diffuse Alpha", building.GetComponent<MeshRenderer>().materials[0].shader.name);

            Place(robot, 102, 110);
            building.transform.position = new Vector3(50, 0, 50);
            Host.Wait(0.2f);
            // With the robot 10 units ahead and the building moved off, the arrow hides and the
            // plain shader returns.
            Assert.False(arrow.gameObject.activeInHierarchy);
            Assert.Equal("Mobile/Diffuse", building.GetComponent<MeshRenderer>().materials[0].shader.name);
        }

        [Fact]
        public void SceneToolsEditorCommands()
        {
            Launch();
            SceneTools tools = SceneBuilder.Build();
            Transform[] buildings = tools.Building.GetComponentsInChildren<BoxCollider>().Select(b => b.transform).ToArray();
            buildings[0].tag = "Untagged";
            // SetTagName retags every building collider object as building, including the one
            // reset to Untagged.
            tools.SetTagName();
            Assert.All(buildings, b => Assert.Equal("building", b.tag));
            tools.ClearRigidbodyByTagName();
            Assert.All(buildings, b => Assert.Null(b.GetComponent<Rigidbody>()));
            tools.AddRigidbodyToBuilding();
            Assert.All(buildings, b => Assert.NotNull(b.GetComponent<Rigidbody>()));
            tools.ClearAllRigidbody();
            // ClearAllRigidbody removes the BaseBuilding components as well as the rigidbodies.
            Assert.All(buildings, b => Assert.Null(b.GetComponent<Rigidbody>() ?? (Component)b.GetComponent<BaseBuilding>()));
        }
    }
}
