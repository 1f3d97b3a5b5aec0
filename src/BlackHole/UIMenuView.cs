/*
 * Builds the main menu from two child panels, the player info bar and the menu panel, loading each
 * from Resources once in Awake and showing both again each time the view shows.
 */
using UnityEngine;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine.SceneManagement;

namespace BlackHole
{
    public class UIMenuView : UiPanel
    {
        protected override void Awake()
        {
            base.Awake();
            UIPlayerInfoPanel infoPanel = NewChildPanel<UIPlayerInfoPanel>("UI/UiMenu/UIPlayerInfoPanel", LoadType.Resources);
            infoPanel.Show();

            UiMenuPanel menuPanel = NewChildPanel<UiMenuPanel>("UI/UiMenu/UiMenuPanel", LoadType.Resources);
            menuPanel.Show(); 
        }
        public override void Show()
        {
            base.Show();
            GetChildPanel<UIPlayerInfoPanel>().Show();
            GetChildPanel<UiMenuPanel>().Show();
        }
    }
}
