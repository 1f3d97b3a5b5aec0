/*
 * Holds the game's shared static state: tuning constants, per-session flags, Unity layer numbers
 * and PlayerPrefs key names, plus HoleDataMgr, which owns the saved UserData. HoleDataMgr.Init
 * must run before UserData is used. It loads the JSON stored under HoleUserData or, when that is
 * absent, builds UserData from older individual PlayerPrefs keys and writes the JSON back. Other
 * code reads CommonData.GameMode to pick behaviour, and SceneMgr.Record saves UserData under the
 * same key every second.
 */
using SoulEngine;

namespace BlackHole
{
    public class CommonData
    {
        public const float MinMoveSpeed = 10f;
        public const float AddMoveSpeed = 0.5f;
        public const float ResurrectionTime = 5f;
        public const float GameEndDownTime = 120;
        public const float SurvivalModeEndDownTime = 15f;
        public const float EateDistance = 40;
        public const float BoundaryDistance = 124.5f;
        public const float SphereBoundary = 206f;
        public const float JurassicBoundary = 165f;
        public const float ChangAnBoundary = 114f;
        public const float ChristmasBoundary_X = 120f;
        public const float ChristmasBoundary_Y = 165f;
        public const float CandyBoundary = 130f;

        public static string SceneName = string.Empty;

		public static string shareUrl = string.Empty;
        //初始金币数量
        public static int FreeCoinCount = 5;

        /// <summary>
        /// Changed only through SetGameMode; mode 0 makes SceneMgr.LoadRobots spawn no robots, and
        /// mode 1 caps the robot count and is the only mode in which SetEateMaxCount keeps records.
        /// </summary>
        public static int GameMode { get; private set; }

        public static bool GameOver;
        public static bool ShowShareSkinDialog = false;
        public const int ShareGiftSkin = 20;
        public const int WatchAdsSkin = 16;
        public static int PlayMapGameCount = 0;
        public static int PlaySkinGameCount = 0;
        public static int ClickSkinModelCount = 0;
        public static bool IsTryUsingSkin = false;
        public static int TryUsingSkinId = 0;
        public static bool IsTryLockMap = false;
        public static bool ResultBackToMain = false;
        public static bool ClickDoubleAward = false;
        public static int CurMapId = 0;
        public static int PlayIOSSkinGameCount = 0;
        public static bool isLevUp = false;

        public static void SetGameMode(int mode)
        {
            GameMode = mode;
        }

        public static void SetGameOver(bool value)
        {
            GameOver = value;
        }

    }

    public class LayerMgr
    {
        /// <summary>
        /// Unity layer indices assigned to GameObject.layer; each robot gets Robot plus its own
        /// index, so robot layers start at 11 and count upward.
        /// </summary>
        public const int Default = 0;
        public const int Building = 8;
        public const int Trigger = 9;
        public const int Player = 10;
        public const int Robot = 11;
    }

    public class PrefsData
    {

        public const string LoginData = "LoginData";
        public const string PlayerLevel = "PlayerLevel";
        public const string LoginCount = "LoginCount";
        public const string MaxScore = "MaxScore";
        public const string EateLouMaxCount = "Skin12";
        public const string EateCarMaxCount = "Skin13";
        public const string EatePeopleMaxCount = "Skin14";
        public const string EatePoliceMaxCount = "Skin15";
        public const string KillMaxCount = "Skin16";
        public const string GameModel = "GameModel";
    }

    public class HoleDataMgr
    {
        /// <summary>
        /// Null until Init runs, and IsUnlock and SetEateMaxCount both read it.
        /// </summary>
        public static UserData UserData;

        public static void Init()
        {
            UserData = new UserData();
            LoadLocalUserData();
            Log.Debug(UnityEngine.PlayerPrefs.GetString("HoleUserData", null));

            // Loads the TextAsset named shareUrl from a Resources folder and keeps only its text,
            // so the asset has to be present there.
            CommonData.shareUrl = UnityEngine.Resources.Load<UnityEngine.TextAsset>("shareUrl").text;

		}

        private static void LoadLocalUserData()
        {
            // GetString returns an empty string for a missing key, so a first launch or an older
            // save takes the else branch.
            string userDataString = UnityEngine.PlayerPrefs.GetString("HoleUserData");
            if (!string.IsNullOrEmpty(userDataString))
            {
                // Saved JSON wins outright; none of the individual keys below are read in this
                // case.
                UserData = UnityEngine.JsonUtility.FromJson<UserData>(userDataString);
            }
            else
            {
                Log.Info("Hole User Data Is Null...");
                UserData = new UserData();

                // The older save kept the level as a comma-separated string with the level first,
                // and only that first field is used; a stored "4,20" with PlayerLevel absent gives
                // Level 4.
                string userLevelStr = UnityEngine.PlayerPrefs.GetString("UserLevel", "1,0");

                if (!string.IsNullOrEmpty(userLevelStr))
                {
                    if(UnityEngine.PlayerPrefs.GetInt(PrefsData.PlayerLevel, 1) <= 1)
                    {
                        UserData.Level = int.Parse(userLevelStr.Split(',')[0]);
                    }
                }

                // A PlayerLevel above 1 overrides the string value, so "4,20" together with
                // PlayerLevel 6 ends with Level 6.
                if (UnityEngine.PlayerPrefs.GetInt(PrefsData.PlayerLevel,1) > 1)
                {
                    UserData.Level = UnityEngine.PlayerPrefs.GetInt(PrefsData.PlayerLevel, 1);
                }

				// Experience is copied only when positive; zero leaves UserData's own default in
				// place.
				if(UnityEngine.PlayerPrefs.GetInt("PlayerCurExp", 0) > 0)
				{
					UserData.CurExp = UnityEngine.PlayerPrefs.GetInt("PlayerCurExp", 0);
				}

                UserData.UserName = UnityEngine.PlayerPrefs.GetString("PlayerName",string.Empty);
                UserData.CurSkin = UnityEngine.PlayerPrefs.GetInt("CurSkin");
                UserData.CurCoin = UnityEngine.PlayerPrefs.GetInt("PlayerCurCoin", 0);
                UserData.LoignTime = UnityEngine.PlayerPrefs.GetInt(PrefsData.LoginData, 0);
                UserData.LoignCount = UnityEngine.PlayerPrefs.GetInt(PrefsData.LoginCount, 0);
                // The records were kept under the keys Skin12 to Skin16.
                UserData.EateLouMaxCount = UnityEngine.PlayerPrefs.GetInt(PrefsData.EateLouMaxCount);
                UserData.EateCarMaxCount = UnityEngine.PlayerPrefs.GetInt(PrefsData.EateCarMaxCount);
                UserData.EatePeopleMaxCount = UnityEngine.PlayerPrefs.GetInt(PrefsData.EatePeopleMaxCount);
                UserData.EatePoliceMaxCount = UnityEngine.PlayerPrefs.GetInt(PrefsData.EatePoliceMaxCount);
                UserData.KillMaxCount = UnityEngine.PlayerPrefs.GetInt(PrefsData.KillMaxCount);
                UserData.setting.ShockOpen = UnityEngine.PlayerPrefs.GetInt("ShockOpen", 1);
                UserData.setting.GraphicLevel = UnityEngine.PlayerPrefs.GetInt("GraphicLevel", 3);
                UserData.GameModel = UnityEngine.PlayerPrefs.GetInt(PrefsData.GameModel, 1);
                // Writing the migrated data as JSON makes every later launch take the first
                // branch.
                UnityEngine.PlayerPrefs.SetString("HoleUserData", UnityEngine.JsonUtility.ToJson(UserData));
            }

        }

        private static void LoadSkins()
        {
        }

        //记录最大破坏
        public static void SetEateMaxCount(BasePlayerInfo info)
        {
            // Each record is raised on its own whenever the session beat it: a stored KillMaxCount
            // of 3 and a KillCount of 5 gives 5, while a lower CarCount leaves the car record
            // unchanged. The new values reach disk only when SceneMgr.Record next saves UserData.
            if(CommonData.GameMode == 1)
            {
                if(UserData.KillMaxCount < info.KillCount)
                {
                    UserData.KillMaxCount = info.KillCount;
                }
                if(UserData.EateCarMaxCount < info.CarCount)
                {
                    UserData.EateCarMaxCount = info.CarCount;
                }
                if (UserData.EateLouMaxCount < info.LouCount)
                {
                    UserData.EateLouMaxCount = info.LouCount;
                }
                if (UserData.EatePeopleMaxCount < info.PeopleCount)
                {
                    UserData.EatePeopleMaxCount = info.PeopleCount;
                }
                if (UserData.EatePoliceMaxCount < info.PoliceCount)
                {
                    UserData.EatePoliceMaxCount = info.PoliceCount;
                }
                
            }
           
        }

        public static void UnLockNewSkinAndNotice()
        {

        }

        //根据皮肤ID判断是否解锁
        public static bool IsUnlock(int skinId)
        {
            // A skin id missing from SkinConfig counts as locked instead of failing on the lookup.
            if (!ConfigMgr.SkinConfig.ContainsKey(skinId.ToString()))
            {
                return false;
            }

            // Column 4 of the skin's config row is parsed as the coin cost; a non-numeric value
            // makes int.Parse throw.
            int needCoin = int.Parse(ConfigMgr.SkinConfig[skinId.ToString()][4]);

            // Only compares and never deducts: with a cost of 100, a balance of 120 returns true
            // and stays 120.
            if(UserData.CurCoin>=needCoin)
            {
                return true;
            }

            return false;
        }
    }
}
