/*
 * AI-controlled hole. Its level is the saved player level shifted by a random -3..3 and clamped to
 * 1..21. Once the game starts, each frame counts down ActionLimitTime and steps toward a target. A
 * new action is picked by SetAction on timeout, on coming within 0.5 units, or when the target
 * deactivates. SetAction rolls 0..9 against the SetOdds thresholds to chase a smaller nearby
 * player, chase the nearest edible building, or walk to a random point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlackHole
{
    public class Robot : BasePlayer
    {
        [SerializeField]
        public bool IsMoving
        {
            get;
            private set;
        }
        public float DelayTime;
        public Transform Target;
        public Vector3 TargetPosition = Vector3.zero;
        public float ActionLimitTime = 5;
        public int RandAction;
        public int AttackPlayerOdds;
        public int AttackBuildingOdds;
        float radians;
        Vector3 _offSet;
        float _angle;
        Vector3 _normalizedPoint;
        float _tmpDistance;
        protected override void Awake()
        {
            base.Awake();
            this.IsMoving = false;
            // Random.Range with ints excludes the upper bound, so the shift is -3..3. For example,
            // saved level 2 with a roll of -3 gives -1, which is clamped to 1.
            this.PlayerLevel = UnityEngine.Random.Range(-3, 4) + PlayerPrefs.GetInt(PrefsData.PlayerLevel, 1);
            if (PlayerLevel <= 0)
            {
                this.PlayerLevel = 1;
            }
            if (PlayerLevel >= 21)
            {
                this.PlayerLevel = 21;
            }
        }
        protected override void Start()
        {
            base.Start();
            SetAction();
        }
        protected override void Update()
        {
            if (!IsGameStart) { return; }
            base.Update();
            ActionLimitTime -= Time.deltaTime;
            MoveToTarget();
        }
        public void SetOdds(int odds1, int odds2)
        {
            AttackPlayerOdds = odds1;
            AttackBuildingOdds = odds2;
        }
        protected void SetAction()
        {
            this.IsMoving = true;
            // Speed rises linearly with HoleLevel and is recomputed each time an action is chosen.
            MoveSpeed = CommonData.MinMoveSpeed + (HoleLevel - 1) * CommonData.AddMoveSpeed;
            // The odds act as thresholds over the 0..9 roll; AttackPlayerOdds 3 means a 30% chance
            // once a player target exists. Each lookup runs before its roll is checked, so Target
            // is set (and a building locked) even when the roll fails, until a later branch
            // overwrites it.
            this.RandAction = UnityEngine.Random.Range(0, 10);
            if (AttackPlayer() && RandAction < AttackPlayerOdds)
            {
                // Time budgets: 3 s for chasing a player, 5 s for a building, 3 s for a walk.
                ActionLimitTime = 3f;
                return;
            }
            if (AttackNearBuilding() && RandAction < AttackBuildingOdds)
            {
                ActionLimitTime = 5f;
                return;
            }
            Walk();
            ActionLimitTime = 3f;
        }
        protected void Walk()
        {
            this.Target = null;
            // Each axis gets an integer offset of -30..29 from the current position, on the ground
            // plane.
            this.TargetPosition = new Vector3(this.transform.position.x + UnityEngine.Random.Range(-30, 30), 0, this.transform.position.z + UnityEngine.Random.Range(-30, 30));
        }
        protected bool AttackPlayer()
        {
            // If the current target is already a player, this returns false, so a robot never
            // chases players in two consecutive actions and falls through to buildings or walking.
            if (this.Target != null && this.Target.GetComponent<BasePlayer>() != null)
            {
                return false;
            }
            Target = GetNearestPlayer();
            return this.Target != null;
        }
        protected bool AttackNearBuilding()
        {
            this.Target = GetNearestBuilding();
            return this.Target != null;
        }

        private void MoveToTarget()
        {
            // The timeout forces a new action even if the target was not reached.
            if (ActionLimitTime <= 0 && IsMoving)
            {
                this.IsMoving = false;
                SetAction();
            }
            if (this.IsMoving && !this.IsDead)
            {
                if (this.Target != null)
                {
                    TargetPosition = this.Target.position;
                    // A deactivated target (for example one already eaten) triggers a new action.
                    // This frame still steps toward the old position.
                    if (!Target.gameObject.activeInHierarchy)
                    {
                        SetAction();
                    }
                }
                _offSet = TargetPosition - this.transform.position;

                // Atan2(x, z) gives the heading in degrees from +z, in -180..180. It is mapped to
                // 0..360 and shifted by -90 for the skin. For example, offset (1,0,0) gives 90, so
                // the rotation is 0.
                _angle = Mathf.Atan2(_offSet.x, _offSet.z) * Mathf.Rad2Deg;
                Skin.TrRotate.localEulerAngles = new Vector3(0, ((_angle < 0) ? 360 + _angle : _angle) - 90, 0);

                // Normalizing makes the step length depend only on speed and frame time, not on
                // distance; the y component is dropped.
                _normalizedPoint = _offSet.normalized * MoveSpeed * Time.deltaTime;
                this.transform.position += new Vector3(_normalizedPoint.x, 0, _normalizedPoint.z);
                _tmpDistance = Vector3.Distance(TargetPosition, this.transform.position);
                if (_tmpDistance < 0.5f)
                {
                    IsMoving = false;
                    SetAction();
                }
            }
        }

        #region 获取玩家或者建筑的组件
        private Transform GetNearestBuilding()
        {
            // The candidate list is refilled from the pool, sized to the current radius, only when
            // it runs empty.
            if (ChaseBuildings.Count < 1)
            {
                ChaseBuildings = BuildingPool.GetEateBuildings(HoleRadius);
            }
            List<DistanceData> buildings = new List<DistanceData>();
            for (int i = 0; i < ChaseBuildings.Count; i++)
            {
                // Null entries and buildings too big for the current radius are skipped; inactive
                // ones are dropped from the list.
                if (ChaseBuildings[i] == null || ChaseBuildings[i].GetComponent<BaseBuilding>().EatedSize > HoleRadius)
                {
                    continue;
                }
                if (!ChaseBuildings[i].gameObject.activeInHierarchy)
                {
                    ChaseBuildings.RemoveAt(i);
                    continue;
                }
                DistanceData data = new DistanceData();
                data.tr = ChaseBuildings[i];
                data.Distance = Vector3.Distance(ChaseBuildings[i].position, this.transform.position);
                buildings.Add(data);
            }
            buildings.Sort(ToCompare);
            if (buildings.Count > 0)
            {
                Transform tr = buildings[0].tr;
                // The chosen building leaves this robot's candidate list and joins the pool's
                // LockBuildings set.
                if (ChaseBuildings.Contains(tr))
                {
                    ChaseBuildings.Remove(tr);
                }
                if (!BuildingPool.LockBuildings.Contains(tr))
                {
                    BuildingPool.LockBuildings.Add(tr);
                }
                return tr;
            }
            return null;
        }
        private Transform GetNearestPlayer()
        {
            List<DistanceData> players = new List<DistanceData>();
            foreach (BasePlayer player in PlayerPool.GetPlayers())
            {
                if (player.IsDead)
                {
                    continue;
                }
                DistanceData data = new DistanceData();
                float tmpDist = Vector3.Distance(player.transform.position, this.transform.position);
                data.tr = player.transform;
                data.Distance = tmpDist;
                // Only living players within 40 units are considered.
                if (tmpDist < 40)
                {
                    players.Add(data);
                }
            }
            players.Sort(ToCompare);
            foreach (DistanceData data in players)
            {
                // The nearest player at least two levels lower is chosen; at level 5 that means
                // level 3 or below. The robot itself never qualifies, since its level is not below
                // its own level minus 1.
                if (data.tr.GetComponent<BasePlayer>().HoleLevel < HoleLevel - 1)
                {
                    return data.tr;
                }
            }
            return null;
        }
        #endregion

        public class DistanceData { public Transform tr; public float Distance; }
        /// <summary>
        /// Sorts ascending by distance, so index 0 is the nearest.
        /// </summary>
        int ToCompare(DistanceData left, DistanceData right)
        {
            float lhs = left.Distance;
            float rhs = right.Distance;

            if (lhs < rhs)
                return -1;
            else if (lhs > rhs)
                return 1;
            else
                return 0;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
