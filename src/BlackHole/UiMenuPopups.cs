/*
 * Small menu popups on UiPanel, each reacting in BtnClick by button name. The unlock panel reads
 * the price from ScenesConfig column 4. When coins suffice, it deducts them, records the map in
 * BuyCitys, dispatches "CoinUpdate", hides and calls onFinish. The settings panel flips a value
 * and re-shows to redraw its toggles. The coin tip closes itself after 1.5 s.
 */
using System;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary> Buys a locked map for its price in coins (ScenesConfig column 4). </summary>
    public class UiUnlockMapPanel : UiPanel
    {
        int _mapId;
        int _price;
        Action _onFinish;

        public void ShowUnLockMap(int mapId, Action onFinish)
        {
            _mapId = mapId;
            _onFinish = onFinish;
            // int.Parse throws when the price cell is not a whole number.
            _price = int.Parse(ConfigMgr.ScenesConfig[mapId.ToString()][4]);
            (UIComponents["Lab_Price"] as Text).text = _price.ToString();
            Show();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            // With too few coins nothing happens and the panel stays open; for example, 250 coins
            // against a price of 300 changes nothing.
            if (btn.name == "Btn_Buy" && HoleDataMgr.UserData.CurCoin >= _price)
            {
                HoleDataMgr.UserData.CurCoin -= _price;
                HoleDataMgr.UserData.BuyCitys.Add(_mapId);
                EventControl.Dispatch(this, "CoinUpdate");
                // Hide comes before onFinish, so the caller's follow-up runs with this panel
                // already hidden.
                Hide();
                _onFinish();
            }
            if (btn.name == "Btn_Close")
            {
                CloseImmediate(false);
            }
        }
    }

    /// <summary> Vibration on or off, and high or low graphics (shadows). </summary>
    public class UISettingPanel : UiPanel
    {
        public override void Show()
        {
            base.Show();
            (UIComponents["Obj_ShockOn"] as GameObject).SetActive(HoleDataMgr.UserData.setting.ShockOpen == 1);
            (UIComponents["Obj_GraphicHigh"] as GameObject).SetActive(HoleDataMgr.UserData.setting.GraphicLevel == 3);
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            UserSetting setting = HoleDataMgr.UserData.setting;
            if (btn.name == "Btn_Shock")
            {
                // Flips between 1 and 0; any stored value other than 1 becomes 1.
                setting.ShockOpen = setting.ShockOpen == 1 ? 0 : 1;
            }
            if (btn.name == "Btn_Graphic")
            {
                // Flips between 3 and 1, and any value other than 3 becomes 3; the light is on
                // only at 3.
                setting.GraphicLevel = setting.GraphicLevel == 3 ? 1 : 3;
                SceneMgr.Instance.ActiveLight(setting.GraphicLevel == 3);
            }
            if (btn.name == "Btn_Close")
            {
                CloseImmediate(false);
                // Returns so the Show call below does not reopen the closed panel.
                return;
            }
            // Re-running Show redraws both toggles from the values just changed.
            Show();
        }
    }

    public class UiUpLevelPanel : UiPanel
    {
        public void UpdateUpLevelInfo(int level)
        {
            (UIComponents["Lab_Level"] as Text).text = level.ToString();
            Show();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Close")
            {
                CloseImmediate(false);
            }
        }
    }

    /// <summary> A coin tip that closes itself after a moment. </summary>
    public class UiTipsCoinPanel : UiPanel
    {
        public void Init(string text)
        {
            (UIComponents["Lab_Coin"] as Text).text = text;
            Show();
            // The tip closes itself 1.5 s after it is shown.
            gameObject.Invoke(1.5f, () => CloseImmediate(false));
        }
    }

    public class UiShareGamePanel : UiPanel
    {
        public void RequestShow()
        {
            (UIComponents["Lab_Url"] as Text).text = CommonData.shareUrl;
            Show();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Close")
            {
                CloseImmediate(false);
            }
        }
    }

    public class UiAdvertisingPanel : UiPanel
    {
        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Close")
            {
                CloseImmediate(false);
            }
        }
    }
}
