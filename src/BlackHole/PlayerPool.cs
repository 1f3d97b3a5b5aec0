/*
 * Creates, tracks and removes every hole in a match, human and robot alike, in one static buffer.
 * LoadPlayer instantiates a skin prefab under the scene canvas and adds a Player or Robot
 * component. Robot skins and names are drawn from pools that fill on first use and empty in Clear,
 * so no two robots in a match share a skin. GetPlayers sorts the buffer by score in place, and
 * GetPlayerRank reads the position left by that last sort.
 */
using System.Collections.Generic;
using UnityEngine;
using SoulEngine;

namespace BlackHole
{
    public class PlayerPool
    {
        private static List<BasePlayer> _playerBuffer = new List<BasePlayer>();
        private static GameObject _playerPrefab = null;

        //Layer 10 player: human; layer 11 default : robot
        private static List<string> _randomNameList = new List<string>();
        private static List<int> _randomSkinList = new List<int>();

        public enum PlayerType
        {
            player,
            robot
        }

		/// <summary>
		/// The returned list is the buffer itself, so its sorted order persists for GetPlayerRank
		/// and later lookups.
		/// </summary>
		public static List<BasePlayer> GetPlayers()
        {
            PlayerSort(_playerBuffer);
            return _playerBuffer;
        }

        /// <summary>
        /// Returns the first hole on the given layer, or null; SceneMgr gives the human and each
        /// robot a distinct layer.
        /// </summary>
        public static BasePlayer GetPlayer(int layer)
        {
            foreach(var player in _playerBuffer)
            {
                if (player == null)
                    continue;
                if (player.gameObject.layer == layer)
                    return player;
            }

            return null;
        }

        private static void PlayerSort(List<BasePlayer> list)
        {
            // Swap-based sort, descending by Score, and equal scores are never swapped: scores 2,
            // 7, 5 become 7, 2, 5 after i=0 and then 7, 5, 2.
            for (int i = 0; i < list.Count; i ++)
            {
                for (int j = i + 1; j < list.Count; j ++)
                {
                    if(list[i].Score<list[j].Score)
                    {
                        BasePlayer tmp = list[i];
                        list[i] = list[j];
                        list[j] = tmp;
                    }
                }
            }
        }

        public static BasePlayer LoadPlayer(int layer, PlayerType type = PlayerType.robot)
        {
            // Pools refill only when empty, so the first load of a match fills them and later
            // loads draw from what is left.
            InitRandomSkinList();
            InitNamesList();

            GameObject canvas = SceneMgr.Instance.SceneCanvas;

            BasePlayer holePlayer = null;
            if (type == PlayerType.player)
            {
                int curSkin = HoleDataMgr.UserData.CurSkin;
                // A trial skin replaces the saved one for this hole only, and UserData.CurSkin is
                // left as it was.
                if(CommonData.IsTryUsingSkin)
                {
                    curSkin = CommonData.TryUsingSkinId;
                }

                GameObject holeObj = UnityExtend.CreateLocalChild(canvas, GetHolePrefab(curSkin));
                holePlayer = holeObj.AddComponent<Player>();
                holePlayer.ChangeSkin(curSkin);

                // Removing the human's skin keeps robots from showing it, which works because
                // LoadRobots loads the human hole before any robot.
                if(CommonData.GameMode==1)
                {
                    _randomSkinList.Remove(curSkin);
                }

            }
            else
            {
                int skin = GetRandomSkin();
                GameObject holeObj = UnityExtend.CreateLocalChild(canvas, GetHolePrefab(skin));
                holePlayer = holeObj.AddComponent<Robot>();
                holePlayer.ChangeSkin(skin);
                holePlayer.PlayerName = GetRandomName();
            }

            if (holePlayer.IsTrail)
            {
                UnitySingleton<AnimTrailRoot>.Instance.CreatePlayerTrail(holePlayer, holePlayer.SkinColor, 3f);
                UnitySingleton<AnimTrailRoot>.Instance.transform.SetParent(UnitySingleton<SceneMgr>.Instance.SceneCanvas.transform);
            }

            holePlayer.SetLayer(layer);
            _playerBuffer.Add(holePlayer);
            return holePlayer;
        }

        private static GameObject GetHolePrefab(int index)
        {
            if(!ConfigMgr.SkinConfig.ContainsKey(index.ToString()))
            {
                Log.Error("load hole error..." + index);
            }
            // Column 6 of the skin's config row names the prefab under Prefabs/Hole in a Resources
            // folder.
            return Resources.Load<GameObject>("Prefabs/Hole/" + ConfigMgr.SkinConfig[index.ToString()][6]);
        }

        public static void Clear()
        {
            UnitySingleton<AnimTrailRoot>.Instance.RemovePlayerTrail();
            foreach(var player in _playerBuffer)
            {
                GameObject.Destroy(player.gameObject);
            }
            _playerBuffer.Clear();
            _randomNameList.Clear();
            _randomSkinList.Clear();
        }

        /// <summary>
        /// Draws without replacement: the chosen name is removed from the pool and is not handed
        /// out again until Clear empties the pool and the next LoadPlayer refills it.
        /// </summary>
        public static string GetRandomName()
        {
            int index = UnityEngine.Random.Range(0, _randomNameList.Count);
            string name = _randomNameList[index];
            _randomNameList.Remove(name);

            return name;
        }

        /// <summary>
        /// Counts every buffered hole whose object is active in the hierarchy, the human one
        /// included.
        /// </summary>
        public static int GetOtherPlayerCount()
        {
            int count = 0;
            foreach (var player in _playerBuffer)
            {
                if(player.gameObject.activeInHierarchy)
                {
                    count++;
                }
            }
            return count;
        }

        public static int GetRandomSkin()
        {
            int index = Random.Range(0, _randomSkinList.Count);
            int value = _randomSkinList[index];
            _randomSkinList.Remove(value);

            return value;
        }

        public static bool IsPlayer(BasePlayer player)
        {
            return player.gameObject.GetComponent<Player>() != null;
        }

        /// <summary>
        /// Gives a 1-based position in the buffer's current order, which follows score only after
        /// GetPlayers has sorted it; returns 0 if no hole has a Player component.
        /// </summary>
        public static int GetPlayerRank()
        {
            foreach(var player in _playerBuffer)
            {
                if(IsPlayer(player))
                {
                    return _playerBuffer.IndexOf(player) + 1;
                }
            }
            return 0;
        }

        private static void InitRandomSkinList()
        {
            if(_randomSkinList.Count > 0)
            {
                return;
            }

            // Fills skin ids 0 through SkinConfig.Count-2, so 10 config rows give a pool of 0 to
            // 8.
            for (int i = 0; i < ConfigMgr.SkinConfig.Count-1; i++)
            {
                _randomSkinList.Add(i);
            }

        }

        private static void InitNamesList()
        {
            if (_randomNameList.Count > 0)
                return;

            for (int i = 0; i < ConfigMgr.Names.Length - 1; i++)
            {
                _randomNameList.Add(ConfigMgr.Names[i]);
            }
        }
    }
}
