/*
 * Holds the player's saved progress as public serializable fields, with helpers that check
 * ownership against the Skins and BuyCitys lists and derive the locked maps and skins from the
 * ConfigMgr tables. Skins and BuyCitys both start with id 0, so skin 0 and map 0 count as owned in
 * a fresh save.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BlackHole
{
    /// <summary> The saved user, as JSON in PlayerPrefs "HoleUserData". </summary>
    [Serializable]
    public class UserData
    {
        public string UserName = string.Empty;
        public int Level = 1;
        public int CurExp;
        public int CurCoin;
        public int CurSkin;
        public int GameModel = 1;
        public int LoignTime;
        public int LoignCount;
        public int GiftCoinCount;
        public int DoubleCoinAwardCount;
        public int RemoveAds;
        public int PlayGameCount;
        public int adsBackReplayCount;
        public int ShareGetCoin;
        public int shareCount;
        public int LastRank = 1;
        public int WinCount;
        public int EateLouMaxCount;
        public int EateCarMaxCount;
        public int EatePeopleMaxCount;
        public int EatePoliceMaxCount;
        public int KillMaxCount;
        public List<int> Skins = new List<int> { 0 };
        public List<int> BuyCitys = new List<int> { 0 };
        /// <summary> Best score by map id. </summary>
        public List<int> MaxScores = new List<int>();
        public UserSetting setting = new UserSetting();

        public bool IsGetSkin(int skinId) => Skins.Contains(skinId);
        public bool IsBuyCity(int mapId) => BuyCitys.Contains(mapId);

        public void UpdateSkin(int skinId, bool state)
        {
            // Removing first keeps at most one copy: UpdateSkin(2, true) twice leaves a single 2,
            // and state false only removes it.
            Skins.Remove(skinId);
            if (state)
            {
                Skins.Add(skinId);
            }
        }

        /// <summary> Maps neither bought nor open by level. </summary>
        public List<int> GetLockMapList() => ConfigMgr.ScenesConfig.Values
            .Where(row => !IsBuyCity(int.Parse(row[0])) && Level < int.Parse(row[5])).Select(row => int.Parse(row[0])).ToList();

        /// <summary>
        /// The SkinConfig keys are parsed as ints, so a key that is not a number throws here.
        /// </summary>
        public List<int> GetLockSkinList() => ConfigMgr.SkinConfig.Keys.Select(int.Parse).Where(id => !IsGetSkin(id)).ToList();

        /// <summary> Keeps the best score of the map. </summary>
        public void SetMaxScore(int score, int mapId)
        {
            // Pads with zeros until index mapId exists, so SetMaxScore(50, 3) on an empty list
            // gives [0, 0, 0, 50], and a later score of 30 leaves 50; a negative mapId skips the
            // loop and throws on indexing.
            while (MaxScores.Count <= mapId)
            {
                MaxScores.Add(0);
            }
            MaxScores[mapId] = Math.Max(MaxScores[mapId], score);
        }
    }

    [Serializable]
    public class UserSetting
    {
        public int ShockOpen = 1;
        public int GraphicLevel = 3;
    }
}
