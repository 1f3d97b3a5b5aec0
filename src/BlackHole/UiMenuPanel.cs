/*
 * Main menu panel: caches its UI parts, wires menu events, opens secondary panels on button clicks
 * and starts a map. Awake creates the UiMenuMediator and registers event handlers, several of
 * which forward to it. Show resets per-visit state, rebuilds the hole preview and scene list, and
 * decides which ads and buttons appear. Picking a map goes through MapClick, which lets the
 * mediator offer a trial skin before ChooseLevel loads the scene and, once loading ends, opens the
 * play panel.
 */
using UnityEngine;
using SoulEngine;
using UnityEngine.UI;
using SoulEngine.UI;
using UnityEngine.SceneManagement;


namespace BlackHole
{
    public class UiMenuPanel : UiPanel
    {
        public UiMenuMediator Mediator;
        public InputField InputName;
        public GameObject UserExpPanel;

        public Image ImageSkinTag;
        public Text UnLockCountLabel;

        public GameObject Obj_ModeTag1;
        public GameObject Obj_ModeTag2;

        public GameObject ObjAnchorRightUp;


        public Transform Tr_BtnsGrid;
        public Button Btn_Share;
        public Button Btn_FreeCoin;
        public Button Btn_FreeSkin;
        public GameObject Btn_RemoveAds;
        public Text Lab_RemoveAds;

        public int ClickMapId;

        /// <summary>
        /// Gate for interstitial ads: true while one may show.
        /// </summary>
        public bool isAdsOpen;
        public MiniScenesController ScenesController;
        protected float tweenTime = 0.5f;

        protected override void Awake()
        {
            base.Awake();
            isAdsOpen = true;
            ScenesController = SceneMgr.MiniScenesController;
            UserExpPanel = UIComponents["Obj_Anchor_LeftUp"] as GameObject;
            Tr_BtnsGrid = UIComponents["Tr_BtnsGrid"] as Transform;
            // Hides every grid button up front; RandomEnableActiveBtn later turns on the ones that
            // apply.
            UnityExtend.HideAllChild(Tr_BtnsGrid);
            Btn_Share = UIComponents["Btn_Share"] as Button;
            Btn_FreeCoin = UIComponents["Btn_FreeCoin"] as Button;
            Btn_FreeSkin = UIComponents["Btn_FreeSkin"] as Button;

            Obj_ModeTag1 = UIComponents["Obj_ModeTag1"] as GameObject;
            Obj_ModeTag2 = UIComponents["Obj_ModeTag2"] as GameObject;

            InputName = UIComponents["Input_Name"] as InputField;

            UnLockCountLabel = UnityExtend.GetTextByName(transform, "Label_UnLockCount");

            ObjAnchorRightUp = UIComponents["Obj_Anchor_RightUp"] as GameObject;
            Btn_RemoveAds = (UIComponents["Btn_RemoveAds"] as Button).gameObject;
            Lab_RemoveAds = UIComponents["Lab_RemoveAds"] as Text;

            ImageSkinTag = UIComponents["Img_SkinTag"] as Image;
            // An empty saved name falls back to a localized default text.
            InputName.text = string.IsNullOrEmpty(HoleDataMgr.UserData.UserName) ? MultiLanguageMgr.GetText(10011) : HoleDataMgr.UserData.UserName;
            // The mediator must exist before the "RandomMainBtn" listener below, which binds one
            // of its methods.
            Mediator = gameObject.AddComponent<UiMenuMediator>();
            CommonData.SetGameMode(HoleDataMgr.UserData.GameModel);
            EventControl.AddListener<string>(this, "MapUnlock", UnlockMap);
            EventControl.AddListener<string>(this, "MapClick", MapClick);
            EventControl.AddListener<bool>(this, "ModelChoose", ShowModelChooseBtn);
            EventControl.AddListener<bool>(this, "Skin_Tag", ClearNewSkinTag);
            EventControl.AddListener(this, "ResetCoin", ResetCoin);
            EventControl.AddListener<int, bool>(this, "ChooseLevel", ChooseLevel);
            EventControl.AddListener(this, "RandomMainBtn", Mediator.RandomEnableActiveBtn);
            EventControl.AddListener(this, "CoinAnim", BuyCoinAnim);

            EventControl.AddListener<AdsItem>(this, "AdsBtn", ShowChaPingAds);

        }

        // 显示插屏广告
        private void ShowChaPingAds(AdsItem item)
        {
            // Throttles interstitials: one shows, then the gate stays closed until the delayed
            // callback reopens it; requests in between are dropped, not queued.
            if (isAdsOpen)
            {
                Debug.LogWarning(" ShowChaPingAds 1111 ==== " + isAdsOpen);

                AdsManager.Instance.ShowAds(item);
                isAdsOpen = false;
                UnityExtend.Invoke(this.gameObject, 30,()=> {

                    Debug.Log(" ShowChaPingAds 2222 ==== " + isAdsOpen);
                    isAdsOpen = true;
                });
            }
          
        }

        private void UnlockMap(string key)
        {
            UiUnlockMapPanel panel = NewChildPanel<UiUnlockMapPanel>("UI/UiMenu/SecondPanel/UiUnlockMapPanel", LoadType.Resources);
            // The key is the map id as text; after the unlock panel finishes, the scene list
            // refreshes its lock state.
            panel.ShowUnLockMap(int.Parse(key), () => { ScenesController.UpdateMapUnlock(); });
        }

        private void MapClick(string key)
        {
            int index = int.Parse(key);
            // A true result means the trial-skin offer opened, so the map is not started here.
            if (!Mediator.TryUsingLockSkin(index))
            {
                ChooseLevel(index);
            }

        }
        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Skin")
            {
                // Skin and mode buttons count toward the every-third ad, close other child panels
                // and hide the top-right controls, name input and scene list until "ModelChoose"
                // brings them back.
                Mediator.CheckAdsSkinModel();
                HideAllChildPanel();
                ShowModelChooseBtn(false);
                UiSkinPanel skinPanel = NewChildPanel<UiSkinPanel>("UI/UISkin/UiSkinPanel", LoadType.Resources);
                skinPanel.Show();

            }

            if (btn.name == "Btn_Mode")
            {
                Mediator.CheckAdsSkinModel();
                HideAllChildPanel();
                ShowModelChooseBtn(false);
                UiModelChoose chooseChildPanel = NewChildPanel<UiModelChoose>("UI/UIModeChoose/UiModelChoosePanel", LoadType.Resources);
                chooseChildPanel.Show();

            }
            if (btn.name == "Btn_Share")
            {

                UiShareGamePanel sharePanel = NewChildPanel<UiShareGamePanel>("UI/UiMenu/SecondPanel/UiShareGamePanel", LoadType.Resources);
                sharePanel.RequestShow();
            }

            if (btn.name == "Btn_FreeSkin")
            {
                Singleton<SDKManager>.Instance.EventID(40002);
                UiGiftSkinPanel giftPanel = NewChildPanel<UiGiftSkinPanel>("UI/UiMenu/SecondPanel/UiGiftSkinPanel", LoadType.Resources);
                giftPanel.Init(CommonData.CurMapId, CommonData.WatchAdsSkin, "mingripifu");
            }
            if (btn.name == "Btn_FreeCoin")
            {
                Singleton<SDKManager>.Instance.EventID(40001);
                // Re-checks the limit at click time; at or above it the click opens nothing.
                if (HoleDataMgr.UserData.GiftCoinCount < CommonData.FreeCoinCount)
                {
                    UiGiftCoinPanel giftPanel = NewChildPanel<UiGiftCoinPanel>("UI/UiMenu/SecondPanel/UiGiftCoinPanel", LoadType.Resources);
                    giftPanel.Show();
                }

            }
            if (btn.name == "Btn_Setting")
            {
                UISettingPanel settingChildPanel = NewChildPanel<UISettingPanel>("UI/UiSetting/UiSettingPanel", LoadType.Resources);
                settingChildPanel.Show();

            }
            if (btn.name == "Btn_Ads")
            {
                UiAdvertisingPanel settingChildPanel = NewChildPanel<UiAdvertisingPanel>("UI/UiMenu/SecondPanel/UiAdvertisingPanel", LoadType.Resources);
                settingChildPanel.Show();

            }
            if (btn.name == "Btn_GameModel")
            {

                UiModelChoose chooseChildPanel = NewChildPanel<UiModelChoose>("UI/UIModeChoose/UiModelChoosePanel", LoadType.Resources);
                chooseChildPanel.Show();

            }
            if (btn.name == "Btn_RemoveAds")
            {

                Mediator.RemoveAds();
            }
           
        }
        public void ChooseLevel(int index, bool isTryPlay = false)
        {
            // Column 5 of a scene row is the level needed, column 1 the scene name.
            int needMapLv = int.Parse(ConfigMgr.ScenesConfig[index.ToString()][5]);

            // A map plays if bought, if the player's level meets its requirement, or as a trial;
            // otherwise nothing happens. Example: needing 4 at level 3, not bought and not a
            // trial, the click does nothing.
            if (HoleDataMgr.UserData.IsBuyCity(index) || HoleDataMgr.UserData.Level >= needMapLv || isTryPlay)
            {
                Singleton<SDKManager>.Instance.EventID(10000 + index);
                ParentPanel.Hide();
                // The name field is saved only when a map starts.
                HoleDataMgr.UserData.UserName = InputName.text;
                CommonData.ClickDoubleAward = false;
                string strSceneName = ConfigMgr.ScenesConfig[index.ToString()][1];
                CommonData.SceneName = strSceneName;
                SceneManager.LoadScene(strSceneName);
                // Hides the map choice and, with it, the hole preview parented to it.
                ScenesController.Hide();

                UiLoadingPanel loadPanel = PanelRoot.PopPanel.NewChildPanel<UiLoadingPanel>("UI/UiLoading/UiLoadingPanel", LoadType.Resources);
                // Runs after loading; CurMapId is set only then, so it still holds the previous
                // map while loading.
                loadPanel.Set(index, CommonData.GameMode, 2, () =>
                {
                    UiPlayPanel playPanel = PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlay/UiPlayPanel", LoadType.Resources);
                    playPanel.Show();
                    CommonData.CurMapId = index;
                    EventControl.Dispatch<int>(this, "GameStart", 2);
                });
            }
        }

        public override void Show()
        {
            base.Show();
            // Each visit restarts the skin/mode ad count and clears the trial-map flag.
            CommonData.ClickSkinModelCount = 0;
            SceneMgr.Instance.FollowCamera.ActiveGrey(false);
            CommonData.IsTryLockMap = false;
            Mediator.RandomEnableActiveBtn();
            // Resets the free-coin limit to 5 each time the menu shows; ShowIOS sets 8 instead.
            CommonData.FreeCoinCount = 5;
            // The ad-removal button is hidden on every show; only ShowIOS can turn it back on.
            Btn_RemoveAds.SetActive(false);
            // A video interstitial follows a return from a result screen once more than two games
            // have been played; ResultBackToMain is cleared right after, so it fires once per
            // return.
            if (CommonData.ResultBackToMain && HoleDataMgr.UserData.PlayGameCount > 2 && Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.shipinchaping))
            {
                Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.shipinchaping);
            }
            CommonData.ResultBackToMain = false;
            CommonData.SetGameOver(false);
            SceneMgr.Instance.ResetScene();
            Mediator.InitHoleSkin();
            ScenesController.Show();
            IsExistNewSkin();
            ChooseModel();
            AnimMgr.ScaleLoops(Obj_ModeTag1.transform, 1.2f, 0.7f);
            AnimMgr.ScaleLoops(Obj_ModeTag2.transform, 1.2f, 0.7f);
            // One-shot: dispatches the unlock notice, grants the share gift skin, calls Record and
            // clears the flag so it does not repeat.
            if (CommonData.ShowShareSkinDialog)
            {
                EventControl.Dispatch<int>(UnitySingleton<UiManager>.Instance, "Skin_Unlock", CommonData.ShareGiftSkin);
                HoleDataMgr.UserData.UpdateSkin(CommonData.ShareGiftSkin, true);
                SceneMgr.Instance.Record();
                CommonData.ShowShareSkinDialog = false;
            }
            // Runs after the menu is rebuilt, so a trial-map offer is opened last.
            Mediator.TryPlayLockMap();

        }

        //--------------------new  ui 调整 ------

        private void ShowIOS()
        {
            // Raises the free-coin limit to 8 and shows the ad-removal button only while ads have
            // not been removed.
            CommonData.FreeCoinCount = 8;
            Btn_RemoveAds.SetActive(HoleDataMgr.UserData.RemoveAds == 0);
            Lab_RemoveAds.text = MultiLanguageMgr.GetText(10010);

            // Requires ads not removed, a return from results, no double-award click and
            // adsBackReplayCount a multiple of 3 (0, 3, 6...).
            if (HoleDataMgr.UserData.RemoveAds == 0 && CommonData.ResultBackToMain && Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.adsIos6) && !CommonData.ClickDoubleAward && HoleDataMgr.UserData.adsBackReplayCount % 3 == 0)
            {
                Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.adsIos6);
            }
            // Queries the share count for a player at level 3 or more with Chinese language, a
            // known user id and no share coin yet; the reply is parsed as an int only when HttpMgr
            // reports no error.
            if (HoleDataMgr.UserData.ShareGetCoin == 0 && MultiLanguageMgr.LType == LanguageType.Chinese && HoleDataMgr.UserData.Level >= 3 && Singleton<SDKManager>.Instance.HasUserId)
            {
               
                SoulEngine.Net.HttpMgr.Post(CommonData.shareUrl + "query", "uid", Singleton<SDKManager>.Instance.UserId, (result) =>
                {
                    Debug.LogError("str ==== " + result);
                    if (!SoulEngine.Net.HttpMgr.IsError)
                    {
                        HoleDataMgr.UserData.shareCount =int.Parse(result);
                    }
                });
            }

            if (Btn_RemoveAds.activeInHierarchy)
            {
                // The button spins only when it actually shows.
                AnimMgr.RotateLoops(Btn_RemoveAds.transform, 30, 0.18f);
            }

        }

        public void BuyCoinAnim()
        {
        }

        public void ChooseModel()
        {
            // Exactly one tag shows for mode 1 or 2; any other value shows neither.
            Obj_ModeTag1.SetActive(HoleDataMgr.UserData.GameModel == 1);
            Obj_ModeTag2.SetActive(HoleDataMgr.UserData.GameModel == 2);
        }

        public void IsExistNewSkin()
        {
            int index = 0;
            // Walks keys "0" to Count−1 and stops at the first skin that is unlocked but not yet
            // owned, so index ends as 0 or 1.
            for (int i = 0; i < ConfigMgr.SkinConfig.Count; i++)
            {
                int skinId = int.Parse(ConfigMgr.SkinConfig[i.ToString()][0]); 
                if (HoleDataMgr.IsUnlock(skinId) && !HoleDataMgr.UserData.IsGetSkin(skinId))
                {
                    index++;
                    break;
                }

            }
            if (index <= 0 )
            {
                UnLockCountLabel.gameObject.SetActive(false);
                ImageSkinTag.gameObject.SetActive(false);
            }
            else
            {
                ImageSkinTag.gameObject.SetActive(true);
            }

            Debug.Log("cnt  =============  " + index);
        }

        /// <summary>
        /// The default false hides the new-skin tag; the "Skin_Tag" event can pass true to show it.
        /// </summary>
        public void ClearNewSkinTag(bool state = false)
        {
            ImageSkinTag.gameObject.SetActive(state);
        }
        public void ShowModelChooseBtn(bool state)
        {

            // Toggled together: true restores the top-right controls, name input and scene list
            // and resets tab group 100, while false hides them while a sub panel is open.
            ObjAnchorRightUp.SetActive(state);
            InputName.gameObject.SetActive(state);
            ScenesController.Active(state);
            ChooseModel();
            if (state)
            {
                STabButtonGroup.SetGroupToNormal(100);
            }

        }
        public void ResetCoin()
        {
            Btn_FreeCoin.gameObject.SetActive(false);
            // After the delay, RandomEnableActiveBtn re-runs only if the panel is still active,
            // which can bring the free-coin button back.
            UnityExtend.Invoke(this.gameObject, 30, () =>
            {

                if (gameObject.activeInHierarchy)
                {
                    Mediator.RandomEnableActiveBtn();
                }
            });
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }
    }
}
