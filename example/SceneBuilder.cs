/*
 * Builds a map scene's objects when any scene other than "game" loads. It creates a SceneTools
 * root with ten spawn points on a circle of radius 12, two emit nodes, and an 8×8 grid of boxes.
 * Each box name starts with a class digit from 1 to 6, the digit BaseBuilding reads from name[0].
 * Kind-2 boxes also get a CarActor, and the SceneTools component is added last.
 */
using BlackHole;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Builds a map scene's objects when it loads (the scenes themselves are not written): spawn
    /// points, emit nodes and a grid of blank boxes named by class digit, then SceneTools.
    /// </summary>
    public static class SceneBuilder
    {
        public static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != "game")
            {
                Build();
            }
        }

        public static SceneTools Build()
        {
            GameObject root = new GameObject("SceneTools");
            Transform spawns = Child(root.transform, "CreatePlayerPosition", Vector3.zero);
            for (int i = 0; i < 10; i++)
            {
                // 0.628 is about a tenth of a full turn, so the ten points sit roughly evenly
                // round the circle; i = 5 gives angle 3.14, near (-12, 0, 0).
                Child(spawns, "Spawn" + i, new Vector3(Mathf.Cos(i * 0.628f), 0, Mathf.Sin(i * 0.628f)) * 12);
            }
            Transform nodes = Child(root.transform, "GenerateNodes", Vector3.zero);
            Child(nodes, "Node0", new Vector3(0, 0, 0));
            Child(nodes, "Node1", new Vector3(30, 0, 30));
            Transform buildings = Child(root.transform, "building", Vector3.zero);
            for (int x = 0; x < 8; x++)
            {
                for (int z = 0; z < 8; z++)
                {
                    // The kind cycles 1 to 6 along the diagonals: x = 0, z = 0 gives 1, and x = 3,
                    // z = 4 gives 1 + 7 % 6 = 2. It stays a single digit, so name[0] holds the
                    // whole class.
                    int kind = 1 + (x + z) % 6;
                    // x * 6 - 21 spans -21 to 21 in steps of 6, centring the grid on the origin.
                    Transform box = Child(buildings, kind + "_" + x + "_" + z, new Vector3(x * 6 - 21, 0, z * 6 - 21));
                    // Footprint and height grow with the kind; kind 6 gives 2.4 wide and 6.5 high.
                    box.localScale = new Vector3(0.4f * kind, 0.5f + kind, 0.4f * kind);
                    // Raising the collider centre by 0.5 puts the base of a unit-high box at the
                    // object's position rather than half below it.
                    box.gameObject.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
                    box.gameObject.AddComponent<MeshRenderer>();
                    if (kind == 2)
                    {
                        box.gameObject.AddComponent<CarActor>();
                    }
                }
            }
            // Added after every child exists, so its Awake, which runs inside AddComponent, can
            // find them.
            return root.AddComponent<SceneTools>();
        }

        static Transform Child(Transform parent, string name, Vector3 position)
        {
            Transform t = new GameObject(name).transform;
            t.SetParent(parent);
            t.localPosition = position;
            return t;
        }
    }
}
