/*
 * Three reward panels, each showing an ad through AdsManager when Btn_Get is clicked. Each acts
 * only when its "Ads_…" event later arrives with state true. The coin panel adds GiftCoin coins
 * and a count. The skin panel either lends the skin for a round through CommonData flags and
 * "ChooseLevel" or grants it with UpdateSkin. The map panel sets the try-map flags and dispatches
 * "ChooseLevel" with true. Each panel removes its listeners on destroy.
 */
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;

namespace BlackHole
{
    /// <summary> Free coins for a watched ad, a few times a day. </summary>
    public class UiGiftCoinPanel : UiPanel
    {
        public const int GiftCoin = 100;

        protected override void Awake()
        {
            base.Awake();
            // The coin panel listens from Awake, while the other two listen only once Init or
            // ShowTryPlayMap runs.
            EventControl.AddListener<string, bool>(this, "Ads_GiftCoin", AdsDone);
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Get")
            {
                // The ad result comes back later through "Ads_GiftCoin", not from this call.
                AdsManager.Instance.ShowAds(AdsManager.Instance.jinbi);
            }
            if (btn.name == "Btn_Close")
            {
                CloseImmediate(false);
            }
        }

        void AdsDone(string name, bool state)
        {
            if (!state)
            {
                return;
            }
            // Coins and the daily count are updated before "CoinUpdate" and "ResetCoin" go out, so
            // their handlers read the new values.
            HoleDataMgr.UserData.CurCoin += GiftCoin;
            HoleDataMgr.UserData.GiftCoinCount++;
            EventControl.Dispatch(this, "CoinUpdate");
            EventControl.Dispatch(this, "ResetCoin");
            CloseImmediate(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }
    }

    /// <summary>
    /// A skin for a watched ad: "pifushiwan" lends it for the next round on the map, "mingripifu"
    /// gives it for good.
    /// </summary>
    public class UiGiftSkinPanel : UiPanel
    {
        int _mapId;
        int _skinId;
        string _adsKey;

        public void Init(int mapId, int skinId, string adsKey)
        {
            _mapId = mapId;
            _skinId = skinId;
            _adsKey = adsKey;
            Show();
            EventControl.AddListener<string, bool>(this, "Ads_GiftSkin", AdsDone);
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Get")
            {
                AdsManager.Instance.ShowAds(_adsKey == "pifushiwan" ? AdsManager.Instance.pifushiwan : AdsManager.Instance.getSkinAds);
            }
            if (btn.name == "Btn_Close")
            {
                CloseImmediate(false);
                if (_adsKey == "pifushiwan")
                {
                    // Closing a lend offer still starts the chosen map, only without the skin.
                    EventControl.Dispatch<int, bool>(this, "ChooseLevel", _mapId, false);
                }
            }
        }

        void AdsDone(string name, bool state)
        {
            // Only this panel checks the ad name, so a successful result for another key does
            // nothing here.
            if (name != _adsKey || !state)
            {
                return;
            }
            CloseImmediate(false);
            if (_adsKey == "pifushiwan")
            {
                // Both try flags are set before "ChooseLevel" is dispatched.
                CommonData.IsTryUsingSkin = true;
                CommonData.TryUsingSkinId = _skinId;
                EventControl.Dispatch<int, bool>(this, "ChooseLevel", _mapId, false);
            }
            else
            {
                HoleDataMgr.UserData.UpdateSkin(_skinId, true);
                EventControl.Dispatch(this, "RandomMainBtn");
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }
    }

    /// <summary> One round on a locked map for a watched ad. </summary>
    public class UiTryPlayMapPanel : UiPanel
    {
        int _mapId;

        public void ShowTryPlayMap(int mapId)
        {
            _mapId = mapId;
            Show();
            EventControl.AddListener<string, bool>(this, "Ads_TryPlayMap", AdsDone);
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Get")
            {
                AdsManager.Instance.ShowAds(AdsManager.Instance.ditushiwan);
            }
            if (btn.name == "Btn_Close")
            {
                CloseImmediate(false);
            }
        }

        void AdsDone(string name, bool state)
        {
            if (!state)
            {
                return;
            }
            CloseImmediate(false);
            CommonData.IsTryLockMap = true;
            // Clears any lent skin, so a trial map round never also carries a trial skin.
            CommonData.IsTryUsingSkin = false;
            EventControl.Dispatch<int, bool>(this, "ChooseLevel", _mapId, true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }
    }
}
