using System;
using System.IO;
using System.Linq;
using BlackHole;
using Example;
using SoulEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlackHole.Tests
{
    /// <summary> Each test starts from a clean world: no objects, PlayerPrefs in a new folder, no ads, unpaid. </summary>
    public abstract class GameTest : IDisposable
    {
        static GameTest()
        {
            SceneManager.sceneLoaded += SceneBuilder.OnSceneLoaded;
        }

        protected GameTest()
        {
            PlayerPool.Clear();
            foreach (SceneMgr mgr in Object.FindObjectsOfType<SceneMgr>())
            {
                EventControl.RemoveListener(mgr);
            }
            Host.Reset();
            UnityEngine.Random.InitState(7);
            string folder = Path.Combine(Path.GetTempPath(), "blackhole-tests", Guid.NewGuid().ToString());
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            AdsManager.Instance.SetReadyForTest(false);
            SDKManager.Instance.SetPaidForTest(false);
            CommonData.IsTryUsingSkin = false;
            CommonData.IsTryLockMap = false;
            CommonData.PlayMapGameCount = 0;
            CommonData.PlaySkinGameCount = 0;
            CommonData.ResultBackToMain = false;
            CommonData.CurMapId = 0;
        }

        /// <summary> No game code threw during the test's frames. </summary>
        public void Dispose()
        {
            Assert.Empty(Host.Errors);
        }

        /// <summary> Saves a user as the game would, before the start. </summary>
        protected static void SaveUser(Action<UserData> change)
        {
            UserData user = new UserData();
            change(user);
            PlayerPrefs.SetString("HoleUserData", JsonUtility.ToJson(user));
        }

        protected static UserData User => HoleDataMgr.UserData;

        /// <summary> The start, as the host does it, and its first frame. </summary>
        protected static void Launch()
        {
            new GameObject("GameLaunch").AddComponent<GameLaunch>();
            Host.Step(1 / 30f);
        }

        protected static void Click(string name)
        {
            Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
            Assert.True(button != null, "no active button " + name);
            button.onClick.Invoke();
            Host.Step(1 / 30f);
        }

        protected static bool Shown(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
        protected static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;
        protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        /// <summary> Chooses the map, waits out the loading and the start countdown. </summary>
        protected static Player StartRound(int mapId = 0)
        {
            Click("Map_" + mapId);
            Host.Wait(2.1f);
            Host.Wait(3.1f);
            return SceneMgr.Instance.Player;
        }

        protected static Robot Robot(int index) => PlayerPool.GetPlayers().OfType<Robot>().First(r => r.name == "robot:" + index);

        /// <summary> Puts a hole at a place away from the buildings. </summary>
        protected static void Place(BasePlayer hole, float x, float z)
        {
            hole.transform.position = new Vector3(x, 0, z);
        }
    }
}
