using System;
using SoulEngine;
using SoulEngine.UI;

namespace BlackHole
{
    public class UiLoadingPanel : UiPanel
    {
        /// <summary> Shows for time seconds, then hides (kept for reuse) and calls onFinish. </summary>
        public void Set(int mapId, int gameMode, float time, Action onFinish)
        {
            Show();
            gameObject.Invoke(time, () =>
            {
                Hide();
                onFinish();
            });
        }
    }
}
