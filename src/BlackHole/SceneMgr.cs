/*
 * Scene-wide singleton that builds the scene canvas and the mini-scene controller and finds the
 * follow camera. On the GameStart event it spawns the human hole and, in every mode but 0, the
 * robots listed in ClassicRobotConfig. For as long as it lives it also saves HoleDataMgr.UserData
 * to PlayerPrefs once a second. ResetScene and Clear tear a match down through PlayerPool.Clear.
 */
using SoulEngine;
using UnityEngine;

namespace BlackHole
{
    public class SceneMgr : UnitySingleton<SceneMgr>
    {
        public FollowCamera FollowCamera;
        public SceneTools SceneTools;

        public GameObject SceneCanvas;

        public static MiniScenesController MiniScenesController;

        public Player Player { get; private set;  }
        private BasePlayer _firstPlayer;

        protected override void Awake()
        {
            base.Awake();

            // SceneTools also assigns this field from its own Awake.
            SceneTools = FindObjectOfType<SceneTools>();

			SceneCanvas = UnityExtend.CreateLocalChild(gameObject, Resources.Load<GameObject>("Prefabs/SceneCanvas"));

            FollowCamera = gameObject.GetComponentInChildren<FollowCamera>();

			MiniScenesController = UnityExtend.CreateLocalChild(gameObject, Resources.Load<GameObject>("Prefabs/MiniScenesController")).GetComponent<MiniScenesController>();

			EventControl.AddListener<int>(this, "GameStart", GameStart);

            // InvokeRepeating finds the method by its name, so Record must keep that name for the
            // saves to keep running.
            InvokeRepeating("Record", 1f, 1f);
        }

        public void Record()
        {
            // Writes under the same HoleUserData key that HoleDataMgr.LoadLocalUserData reads at
            // startup.
            PlayerPrefs.SetString("HoleUserData", JsonUtility.ToJson(HoleDataMgr.UserData));
            PlayerPrefs.Save();
        }

        //游戏开始时更改层级
        public void GameStart(int gameModel)
        {
            FollowCamera.PlaySetting();
			LoadRobots();
        }

        public void Init()
        {
        }

        public void ResetScene()
        {
            Clear();
            FollowCamera.DefaultSetting();
        }

        private void LoadRobots()
        {
            Transform emitNodes = SceneTools.transform.GetChildByName("GenerateNodes");

            Vector3 randomEmitNodePosition = emitNodes.GetChild(Random.Range(0, emitNodes.childCount)).position;

            Player = (Player)PlayerPool.LoadPlayer(LayerMgr.Player, PlayerPool.PlayerType.player);
            Player.gameObject.name = "Player";
            Player.transform.position = SceneTools.GetCreatePosition(randomEmitNodePosition).position;
			Player.SetHole(1);
            Player.SetCamera(FollowCamera);

            // Builds the robot table key, with later checks overriding earlier ones: LastRank 3
            // with no wins gives "2", a LastRank above 8 gives "8", any wins give WinCount+8 (2
            // wins give "10"), and more than 6 wins give "14".
            string key = (HoleDataMgr.UserData.LastRank - 1).ToString();

            if (HoleDataMgr.UserData.LastRank > 8)
                key = "8";

            if (HoleDataMgr.UserData.WinCount > 0)
                key = (HoleDataMgr.UserData.WinCount + 8).ToString();

            if (HoleDataMgr.UserData.WinCount > 6)
                key = "14";

            // A missing key stops spawning after the human hole has already been created.
            if (!ConfigMgr.ClassicRobotConfig.ContainsKey(key))
            {
                Log.Error("LoadRobots duan wei is null...");
                return;
            }

            if (CommonData.GameMode == 0)
                return;

            string[] configStr = ConfigMgr.ClassicRobotConfig[key];
            // Each entry from index 2 on describes one robot, and in mode 1 only indices 2 to 7
            // are used, so at most six robots spawn there; robot layers run 11, 12 and up, and the
            // names run robot:0, robot:1 and on.
            for (int i = 2; i < configStr.Length; i++)
            {
                //无大招
                if (CommonData.GameMode == 1 && i > 7)
                    continue;

                Robot robot = (Robot)PlayerPool.LoadPlayer(LayerMgr.Robot + (i-2), PlayerPool.PlayerType.robot);
                // Every spawn uses up one marker in SceneTools, so CreatePlayerPosition needs at
                // least one child per hole.
                robot.transform.position =  SceneTools.GetCreatePosition(randomEmitNodePosition).position;
                robot.SetHole(1);
                robot.gameObject.name = "robot:" + (i-2);

                string odds = configStr[i];
                // The entry holds two integers separated by '|', passed to SetOdds in that order.
                robot.SetOdds(int.Parse(odds.Split('|')[0]), int.Parse(odds.Split('|')[1]));
            }
        }

        public void Clear()
        {
            _firstPlayer = null;
            // PlayerPool.Clear destroys every buffered hole, the human one included, before the
            // Player reference is dropped.
            PlayerPool.Clear();
            if (Player != null)
            {
                GameObject.Destroy(Player.gameObject);
                Player = null;
            }
        }

        public void ActiveLight(bool state)
        {
            Light light = gameObject.GetComponentInChildren<Light>();
            if(light==null)
            {
                return;
            }

            // Turning shadows off also stops the tracked buildings from casting them, because
            // OffShadowCast with its default level of -1 matches every building.
            if (state)
            {
                light.shadows = LightShadows.Soft;
            }
            else
            {
                light.shadows = LightShadows.None;
                if(SceneTools!=null)
                    SceneTools.OffShadowCast();
            }
        }
    }
}
