using SoulEngine.UI;
using UnityEngine;

namespace BlackHole
{
    /// <summary> The start: loads the tables and the user, makes the UI root and the scene manager, and shows the menu. </summary>
    public class GameLaunch : MonoBehaviour
    {
        void Awake()
        {
            ConfigMgr.Init();
            HoleDataMgr.Init();
            Instantiate(Resources.Load<GameObject>("UI/UiRoot"));
            Instantiate(Resources.Load<GameObject>("Prefabs/SceneMgr"));
            SceneMgr.Instance.ActiveLight(HoleDataMgr.UserData.setting.GraphicLevel == 3);
            PanelRoot.WinPanel.NewChildPanel<UIMenuView>("UI/UiMenu/UIMenuView");
        }
    }
}
