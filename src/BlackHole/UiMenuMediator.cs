/*
 * Drives the main menu's logic for the panel it is attached to: building the hole skin preview,
 * counting daily logins, choosing which ad-backed buttons and trial offers appear, and handling
 * the ad-removal purchase. It reads and writes HoleDataMgr.UserData and CommonData and opens child
 * panels on UiMenuPanel. The panel calls into it from its own events and Show, while the purchase
 * result arrives through the "Pay" event, whose listener is removed again in OnDestroy.
 */
using UnityEngine;
using SoulEngine;
using SoulEngine.UI;
using SoulEngine.Net;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

namespace BlackHole
{
    public class UiMenuMediator : UiMediator
    {
        public UiMenuPanel UiMenuPanel;
        public HoleSkin Skin;
        public string Badge;
        public int tempSkinId;

        protected override void Awake()
        {
            base.Awake();
            // Casts the base Panel, so this mediator only works on a UiMenuPanel.
            UiMenuPanel = (UiMenuPanel)this.Panel;
            // 监听去广告回调
            EventControl.AddListener<bool,string>(this, "Pay", RemoveAds_Callback);
        }

       
        protected override void Start()
        {
            base.Start();
            ScreenAdapter.Instance.ChangeTopAnchor(UiMenuPanel.UserExpPanel.transform, 0);
            ScreenAdapter.Instance.ChangeTopAnchor(UiMenuPanel.ObjAnchorRightUp.transform);
            LoginCount();
        }

        #region Hole
        /// <summary> 初始化洞皮肤 </summary>
        public void InitHoleSkin(bool isTryUsingSkin = false)
        {
            // Trial mode previews CommonData.TryUsingSkinId without touching the saved skin;
            // otherwise the user's current skin is shown.
            tempSkinId = isTryUsingSkin ? CommonData.TryUsingSkinId : HoleDataMgr.UserData.CurSkin;
            // The old preview is destroyed first so only one hole skin exists under the scenes
            // controller.
            if (Skin != null)
            {
                Destroy(Skin.gameObject);
            }
            // Shown with the map choice, so it hides with it when a round starts.
            Skin = SceneMgr.MiniScenesController.gameObject.CreateLocalChild(GetHolePrefab(tempSkinId)).GetComponent<HoleSkin>();
            Skin.Change(tempSkinId);
        }

        private static GameObject GetHolePrefab(int index)
        {
            if (!ConfigMgr.SkinConfig.ContainsKey(index.ToString()))
            {
                Log.Error("load hole error..." + index);
            }
            // Column 6 of a skin row names the prefab under Prefabs/Hole in Resources.
            return Resources.Load<GameObject>("Prefabs/Hole/" + ConfigMgr.SkinConfig[index.ToString()][6]);


        }
        public void ActiveChangeSkinPanel(bool state)
        {
            if (state)
            {
                Panel.GetChildPanel<UiSkinPanel>().Show();

            }
            else
            {
                Panel.GetChildPanel<UiSkinPanel>().Hide();
                InitHoleSkin();
                UiMenuPanel.ClearNewSkinTag();
            }
            // The hole preview is hidden while the skin panel is open; on close it is rebuilt from
            // the saved skin, which drops any trial skin.
            Skin.gameObject.SetActive(!state);
        }
        #endregion

        private static void LoginCount()
        {
            // The invariant culture fixes the "M/d/yy" shape: arr[0] the month, arr[1] the day of
            // the month, arr[2] the year.
            string date = System.DateTime.Now.ToString("M/d/yy", System.Globalization.CultureInfo.InvariantCulture);
            string[] arr = date.Split('/');
            // The date is kept as yyMMdd, so the 5th of one month and the 5th of the next are two
            // days.
            int day = int.Parse(arr[2]) * 10000 + int.Parse(arr[0]) * 100 + int.Parse(arr[1]);
            int curDay = HoleDataMgr.UserData.LoignTime;
            // Any different stored value, earlier or later, counts as a new day: the free-coin and
            // double-coin counters reset and LoignCount grows by one, while repeated starts on the
            // same day change nothing.
            if (curDay != day)
            {
                HoleDataMgr.UserData.GiftCoinCount = 0;
                HoleDataMgr.UserData.DoubleCoinAwardCount = 0;
                HoleDataMgr.UserData.LoignTime = day;
                HoleDataMgr.UserData.LoignCount++;
            }
            HoleDataMgr.UnLockNewSkinAndNotice();
        }

        // 是否可点击免费奖励按钮
        public void RandomEnableActiveBtn()
        {
            // Clears the whole button grid, then turns on only the buttons whose conditions hold.
            UnityExtend.HideAllChild(UiMenuPanel.Tr_BtnsGrid);
            // The free-skin button only shows while the ad skin is not owned yet.
            bool isSkinOwned = HoleDataMgr.UserData.IsGetSkin(CommonData.WatchAdsSkin);
            UiMenuPanel.Btn_Share.gameObject.SetActive(false);
            // Free coins need a ready ad and fewer claims than CommonData.FreeCoinCount; with a
            // limit of 5, a claim count of 5 hides the button.
            if (!Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.jinbi) || HoleDataMgr.UserData.GiftCoinCount >= CommonData.FreeCoinCount)
            {

                UiMenuPanel.Btn_FreeCoin.gameObject.SetActive(false);
            }
            else
            {
                UiMenuPanel.Btn_FreeCoin.gameObject.SetActive(true);
            }

            if (!isSkinOwned && Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.getSkinAds))
            {
                UiMenuPanel.Btn_FreeSkin.gameObject.SetActive(true);
            }
            else
            {
                UiMenuPanel.Btn_FreeSkin.gameObject.SetActive(false);
            }

        }


        public void TryPlayLockMap()
        {
            List<int> lockMapList = HoleDataMgr.UserData.GetLockMapList();

            Debug.Log(" PlayMapGameCount  ==== " + CommonData.PlayMapGameCount);
            Debug.Log("lockMapList.Count  === " + lockMapList.Count);

            // Offers a random locked map only on even, nonzero game counts (2, 4, 6...) while
            // locked maps remain and the trial ad is ready.
            if (lockMapList.Count > 0 && CommonData.PlayMapGameCount > 0 && CommonData.PlayMapGameCount % 2 == 0 && Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.ditushiwan))
            {
                int mapId = lockMapList[Random.Range(0, lockMapList.Count)];

                UiTryPlayMapPanel tryChildPanel = UiMenuPanel.NewChildPanel<UiTryPlayMapPanel>("UI/UiMenu/SecondPanel/UiTryPlayMapPanel", LoadType.Resources);
                tryChildPanel.ShowTryPlayMap(mapId);
            }

        }

        /// <summary>
        /// Stores the clicked map and, on every third nonzero skin game count for a bought map,
        /// opens a trial of a random locked skin, returning true then so MapClick does not start
        /// the map itself.
        /// </summary>
        public bool TryUsingLockSkin(int mapId)
        {
            UiMenuPanel.ClickMapId = mapId;
            CommonData.IsTryUsingSkin = false;
            bool result = false;
            List<int> lockSkinList = HoleDataMgr.UserData.GetLockSkinList();

            Debug.Log(" PlaySkinGameCount ==== " + CommonData.PlaySkinGameCount);
            Debug.Log(" lockSkinList ==== " + lockSkinList.Count);

            if (HoleDataMgr.UserData.IsBuyCity(mapId) && lockSkinList.Count > 0 && CommonData.PlaySkinGameCount > 0 && CommonData.PlaySkinGameCount % 3 == 0 && Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.pifushiwan))
            {
                Debug.Log(" 弹出试玩皮肤界面 ==== ");
                // 弹出试玩皮肤界面
                result = true;
                // Random.Range with int arguments excludes the upper bound, so every index is
                // valid.
                int skinId = lockSkinList[Random.Range(0, lockSkinList.Count)];
                UiGiftSkinPanel tryChildPanel = UiMenuPanel.NewChildPanel<UiGiftSkinPanel>("UI/UiMenu/SecondPanel/UiGiftSkinPanel", LoadType.Resources);
                tryChildPanel.Init(mapId, skinId, "pifushiwan");
            }

            return result;
        }
        public void CheckAdsSkinModel()
        {
            // The ad shows on every third call and the counter restarts; UiMenuPanel.Show also
            // resets it to zero.
            CommonData.ClickSkinModelCount++;
            if (CommonData.ClickSkinModelCount == 3)
            {
                CommonData.ClickSkinModelCount = 0;
                Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.gongnengjian);
            }

        }
        public void RemoveAds()
        {

            Singleton<SDKManager>.Instance.Pay("hole0002", "去除广告", "18", string.Empty);
        }
        public void RemoveAds_Callback(bool isSuccess, string text)
        {
            Log.Debug("去广告：" + text);
            if (isSuccess)
            {
                // Only a successful result carrying one of these two values grants ad removal: the
                // flag is set to 1, the button hides and Record is called.
                if (text == "hole0002" || text == "1")
                {
                    HoleDataMgr.UserData.RemoveAds = 1;
                    UiMenuPanel.Btn_RemoveAds.SetActive(false);
                    SceneMgr.Instance.Record();
                }
            }

        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes every listener registered with this mediator as owner, including "Pay".
            EventControl.RemoveListener(this);
        }
    }
}
