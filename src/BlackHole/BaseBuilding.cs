using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BlackHole
{
    /// <summary> Something a hole can swallow; its class is the first digit of its name (1 people, 2 car, 3 police, others lou). </summary>
    public class BaseBuilding : MonoBehaviour
    {
        /// <summary> Half the wider side of the footprint. </summary>
        public float EatedSize { get; private set; }
        public float High { get; private set; }
        public float Mass { get; private set; }
        public int BuildingClass { get; private set; }
        public int CurLayer { get; set; }

        /// <summary> Set once the object has fallen through a hole; called once, then the object is gone. </summary>
        public Action<BaseBuilding> EatedAction { get; set; }

        void Awake()
        {
            Vector3 size = Vector3.Scale(GetComponent<BoxCollider>().size, transform.lossyScale);
            EatedSize = Math.Max(size.x, size.z) / 2;
            High = size.y;
            Mass = size.x * size.z * size.y;
            BuildingClass = name[0] - '0';
            CurLayer = gameObject.layer;
        }

        void Update()
        {
            if (EatedAction != null)
            {
                Action<BaseBuilding> eated = EatedAction;
                EatedAction = null;
                eated(this);
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary> The map's buildings, and those that robots have locked as targets. </summary>
    public static class BuildingPool
    {
        static readonly List<BaseBuilding> _buildings = new List<BaseBuilding>();

        public static List<Transform> LockBuildings { get; } = new List<Transform>();

        public static void InitPool(Transform[] transforms)
        {
            _buildings.Clear();
            LockBuildings.Clear();
            _buildings.AddRange(transforms.Select(t => t.GetComponent<BaseBuilding>()).Where(b => b != null));
        }

        /// <summary> Live, active, unlocked buildings that fit the radius. </summary>
        public static List<Transform> GetEateBuildings(float holeRadius) => _buildings
            .Where(b => b && b.gameObject.activeInHierarchy && !LockBuildings.Contains(b.transform) && b.EatedSize <= holeRadius)
            .Select(b => b.transform).ToList();

        public static void CheckUnlock()
        {
            LockBuildings.Clear();
        }
    }
}
