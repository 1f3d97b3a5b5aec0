using System;
using System.Collections.Generic;
using UnityEngine;
using SoulEngine;

namespace BlackHole
{
    /// <summary> The round's counts of one hole, kept as records in mode 1. </summary>
    public class BasePlayerInfo : MonoBehaviour
    {
        public int KillCount;
        public int CarCount;
        public int LouCount;
        public int PeopleCount;
        public int PoliceCount;
    }

    /// <summary>
    /// A hole: grows by the buildings it swallows, and swallows smaller holes that come within its
    /// radius.
    /// </summary>
    public class BasePlayer : BasePlayerInfo
    {
        public string PlayerName { get; set; }
        public int PlayerLevel { get; set; }
        public int Score { get; private set; }
        public int HoleLevel { get; private set; }
        public float HoleRadius { get; private set; }
        public float MoveSpeed { get; set; }
        public bool IsDead { get; private set; }
        public bool IsGameStart { get; private set; }
        public bool IsTrail { get; private set; }
        public Color SkinColor { get; private set; }
        public string HoleColor { get; private set; }
        public HoleSkin Skin { get; private set; }
        public List<Transform> ChaseBuildings { get; set; } = new List<Transform>();

        protected virtual void Awake()
        {
            Skin = GetComponent<HoleSkin>();
            GetComponentInChildren<ColliderTrigger>().Set(this, AddScore);
            MoveSpeed = CommonData.MinMoveSpeed;
            EventControl.AddListener(this, "Game_StartDownTimeFinish", () => IsGameStart = true);
            EventControl.AddListener(this, "GameOver", () => IsGameStart = false);
        }

        protected virtual void Start()
        {
        }

        /// <summary> Kills every other live hole of a lower level whose centre is within this hole's radius. </summary>
        protected virtual void Update()
        {
            if (!IsGameStart || IsDead)
            {
                return;
            }
            List<BasePlayer> players = PlayerPool.GetPlayers();
            for (int i = 0; i < players.Count; i++)
            {
                BasePlayer other = players[i];
                if (other == this || !other || !other.gameObject.activeInHierarchy || other.IsDead || other.HoleLevel >= HoleLevel)
                {
                    continue;
                }
                Vector3 offset = other.transform.position - transform.position;
                if (new Vector3(offset.x, 0, offset.z).magnitude < HoleRadius)
                {
                    other.IsKilled(this);
                }
            }
        }

        protected virtual void OnDestroy()
        {
            EventControl.RemoveListener(this);
        }

        /// <summary> SkinConfig columns: 2 the colour RRGGBB, 3 the trail flag. </summary>
        public void ChangeSkin(int skinId)
        {
            Skin.Change(skinId);
            string[] row = ConfigMgr.SkinConfig[skinId.ToString()];
            HoleColor = row[2];
            int rgb = Convert.ToInt32(HoleColor.Trim(), 16);
            SkinColor = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
            IsTrail = row[3] == "1";
        }

        /// <summary> What the hole claims moves to its layer, which falls through the ground. </summary>
        public void SetLayer(int layer)
        {
            gameObject.layer = layer;
            Physics.IgnoreLayerCollision(LayerMgr.Default, layer);
        }

        public void SetHole(int level)
        {
            HoleLevel = level;
            HoleRadius = level;
            transform.localScale = Vector3.one * HoleRadius;
        }

        /// <summary> Scores a swallowed building by its size and class; 10 * level² points reach the next level. </summary>
        public void AddScore(BaseBuilding building)
        {
            Score += (int)Math.Ceiling(building.EatedSize);
            switch (building.BuildingClass)
            {
                case 1:
                    PeopleCount++;
                    break;
                case 2:
                    CarCount++;
                    break;
                case 3:
                    PoliceCount++;
                    break;
                default:
                    LouCount++;
                    break;
            }
            if (Score >= 10 * HoleLevel * HoleLevel)
            {
                UpLevel();
            }
            int from = 10 * (HoleLevel - 1) * (HoleLevel - 1);
            Skin.CurExpImage.fillAmount = (Score - from) / (float)(10 * HoleLevel * HoleLevel - from);
        }

        protected virtual void UpLevel()
        {
            SetHole(HoleLevel + 1);
            MoveSpeed = CommonData.MinMoveSpeed + (HoleLevel - 1) * CommonData.AddMoveSpeed;
        }

        /// <summary> In mode 1 the hole comes back after the resurrection time; otherwise it is out of the round. </summary>
        public virtual void IsKilled(BasePlayer player)
        {
            IsDead = true;
            player.KillCount++;
            Skin.SkinObj.SetActive(false);
            if (CommonData.GameMode == 1)
            {
                gameObject.Invoke(CommonData.ResurrectionTime, () =>
                {
                    IsDead = false;
                    Skin.SkinObj.SetActive(true);
                });
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
