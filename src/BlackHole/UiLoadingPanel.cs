using System;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiLoadingPanel : UiPanel
    {
        /// <summary> Shows the map's name and mode; after time hides (kept for reuse) and calls onFinish. </summary>
        public void Set(int mapId, int gameMode, float time, Action onFinish)
        {
            (UIComponents["Lab_Loading"] as Text).text = ConfigMgr.ScenesConfig[mapId.ToString()][2];
            (UIComponents["Obj_ModeTag1"] as GameObject).SetActive(gameMode == 1);
            (UIComponents["Obj_ModeTag2"] as GameObject).SetActive(gameMode == 2);
            Show();
            gameObject.Invoke(time, () =>
            {
                Hide();
                onFinish();
            });
        }
    }
}
