/*
 * Loads the game's text tables from Resources/Config when Init runs, and the fields stay null
 * until then. Each non-blank, trimmed line is split on commas and keyed by its first cell, while
 * Names keeps whole lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BlackHole
{
    /// <summary> The config tables of Resources/Config, comma-separated, keyed by column 0. </summary>
    public static class ConfigMgr
    {
        public static Dictionary<string, string[]> UserLevelConfig;
        public static Dictionary<string, string[]> SkinConfig;
        public static Dictionary<string, string[]> ScenesConfig;
        public static Dictionary<string, string[]> CameraConfig;
        public static Dictionary<string, string[]> ClassicRobotConfig;
        public static Dictionary<string, string[]> RewardXing;
        public static string[] Names;

        public static void Init()
        {
            UserLevelConfig = Table("UserLevelConfig");
            SkinConfig = Table("SkinConfig");
            ScenesConfig = Table("ScenesConfig");
            CameraConfig = Table("CameraConfig");
            ClassicRobotConfig = Table("ClassicRobotConfig");
            RewardXing = Table("RewardXing");
            Names = Lines("Names");
        }

        /// <summary>
        /// Trim also strips the '\r' of CRLF line ends. A missing asset makes Resources.Load return
        /// null, and the .text read then throws.
        /// </summary>
        static string[] Lines(string name) => Resources.Load<TextAsset>("Config/" + name).text
            .Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();

        /// <summary>
        /// "3,a,b" becomes key "3" with row ["3", "a", "b"], so column numbers count the key as 0.
        /// A repeated key makes ToDictionary throw ArgumentException.
        /// </summary>
        static Dictionary<string, string[]> Table(string name) => Lines(name).Select(l => l.Split(',')).ToDictionary(cells => cells[0]);
    }
}
