using System.Collections.Generic;
using SoulEngine;
using UnityEngine;

namespace BlackHole
{
    /// <summary> Holds the holes' trails; each follows its hole every frame. </summary>
    public class AnimTrailRoot : UnitySingleton<AnimTrailRoot>
    {
        readonly List<(BasePlayer player, TrailRenderer trail)> _trails = new List<(BasePlayer, TrailRenderer)>();

        public void CreatePlayerTrail(BasePlayer player, Color color, float time)
        {
            GameObject go = new GameObject("Trail");
            go.transform.SetParent(transform);
            TrailRenderer trail = go.AddComponent<TrailRenderer>();
            trail.time = time;
            trail.startColor = color;
            _trails.Add((player, trail));
        }

        public void RemovePlayerTrail()
        {
            foreach ((BasePlayer _, TrailRenderer trail) in _trails)
            {
                if (trail)
                {
                    Destroy(trail.gameObject);
                }
            }
            _trails.Clear();
        }

        void Update()
        {
            foreach ((BasePlayer player, TrailRenderer trail) in _trails)
            {
                if (player && trail)
                {
                    trail.transform.position = player.transform.position;
                }
            }
        }
    }

    /// <summary> The grey image effect at the end of a round; its enabled state is the look (nothing is rendered here). </summary>
    public class GreyShaderController : MonoBehaviour
    {
    }
}
