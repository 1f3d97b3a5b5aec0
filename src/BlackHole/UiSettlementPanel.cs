/*
 * Shows the end-of-round results for a match and pays the local player's reward by finishing
 * position. When the panel wakes it counts the round and fills up to seven rank rows from
 * PlayerPool. It then credits coins and experience to the row whose name matches the local user.
 * Buttons let the player watch the jianglifanbei ad, start another round through AdsContinueDone,
 * or return to the menu behind a loading panel. The ad pays the same coin amount once more through
 * AdsDone. coinAward is set by ShowPlayersRank and read later by AdsDone, and both ad events
 * arrive through EventControl listeners that are added in Awake and removed in OnDestroy.
 */
using System;
using SoulEngine;
using UnityEngine;
using UnityEngine.UI;
using SoulEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

namespace BlackHole
{
    public class UiSettlementPanel : UiPanel
    {
        public Button Btn_LookAt;
        public Button Btn_Continue;
        public Button Btn_Return;

        /// <summary>
        /// Experience reward per zero-based finishing position, added to CurExp. The seven entries
        /// match the seven rows shown, so first place (index 0) earns 20 and third place (index 2)
        /// earns 5.
        /// </summary>
        private int[] xingArray = new int[7] { 20, 10, 5, 2, 2, 1, 1 };
        /// <summary>
        /// Coins granted for this round's rank. It is reset to 0 in ShowPlayersRank and stays 0 if
        /// the local player is not among the first seven rows. AdsDone adds it a second time.
        /// </summary>
        private int coinAward;
        /// <summary>
        /// Latch so the doubled reward is paid at most once per panel instance, even if the ad
        /// event fires again.
        /// </summary>
        private bool adsDoneState;
        
        

        protected override void Awake()
        {
            base.Awake();
            Btn_LookAt = (Button)UIComponents["Btn_LookAt"];
            Btn_Continue = (Button)UIComponents["Btn_Continue"];
            // Continue and Return start hidden and appear only after the 1.5 second delay below,
            // so the results are visible before the player can leave.
            Btn_Continue.gameObject.SetActive(false);
            Btn_Return = (Button)UIComponents["Btn_Return"];
            Btn_Return.gameObject.SetActive(false);

            // When the jianglifanbei ad is ready, LookAt is shown pulsing and Continue is pushed
            // lower to make room. Otherwise Continue sits at -390, the same position AdsDone
            // restores after the reward.
            if (AdsManager.Instance.AdsReady(AdsManager.Instance.jianglifanbei))
            {
                Btn_LookAt.gameObject.SetActive(true);
                AnimMgr.Enlarge(Btn_LookAt.transform,1.2f,0.5f);

                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-518.7f);
            }
            else
            {
                Btn_LookAt.gameObject.SetActive(false);
                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -390.0f);
            }

            // In a trial map or trial skin round only Return is revealed; Continue stays hidden.
            if (CommonData.IsTryLockMap || CommonData.IsTryUsingSkin)
            {
                this.gameObject.Invoke(1.5f, () => 
                                        {
                                            Btn_Return.gameObject.SetActive(true);
                                        });
            }
            else
            {
                this.gameObject.Invoke(1.5f, () =>
                {
                    Btn_Continue.gameObject.SetActive(true);
                    Btn_Return.gameObject.SetActive(true);
                    AnimMgr.Enlarge(Btn_Continue.transform);
                });
            }
            


            //展示广告
            if (AdsManager.Instance.AdsReady(AdsManager.Instance.zailaiyiju))
            {
                AdsManager.Instance.ShowAds(AdsManager.Instance.zailaiyiju);
            }
            // The ranking pass increments play counters, so each panel instance counts one round.
            // It runs before the ad listeners are registered.
            ShowPlayersRank();

            // Both listeners are keyed to this panel and removed together in OnDestroy.
            EventControl.AddListener<string, bool>(this, "Ads_DoubleCoinAward", AdsDone);
            EventControl.AddListener<string, bool>(this, "Ads_ContinueGame", AdsContinueDone);
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            
            
            //点击再来一局
            if (btn.name == "Btn_Continue" && Btn_Continue.enabled)
            {
                Singleton<SDKManager>.Instance.EventID(20000);

                // The click test above also requires Btn_Continue.enabled, so disabling it for one
                // second blocks repeated restarts.
                Btn_Continue.enabled = false;
                this.gameObject.Invoke(1.0f, () => { Btn_Continue.enabled = true; });
              
                //如果视频翻倍广告关闭，奖励也发放
                if(CommonData.ClickDoubleAward)
                {
                    // Both branches restart immediately with a success flag. Any doubled coins
                    // were already credited by AdsDone.
                    AdsContinueDone(string.Empty, true);
                }
                else
                {
                    AdsContinueDone(string.Empty, true);
                }
            }

            //点击分享
            if (btn.name == "Btn_Share")
            {
                // Share only logs a message; no reward is applied here.
                Log.Debug("分享奖励翻倍");
            }
            
            //点击翻倍
            if(btn.name == "Btn_LookAt")
            {
                // The ad's outcome arrives later through the Ads_DoubleCoinAward event handled by
                // AdsDone.
                AdsManager.Instance.ShowAds(AdsManager.Instance.jianglifanbei);
            }

            //点击返回
            if(btn.name == "Btn_Return")
            {
                Singleton<SDKManager>.Instance.EventID(30000);
                // The loading panel gets a 10 second duration and a callback, and then the "game"
                // scene loads. The callback flags the return to main, shows the menu view, shows
                // the jixuyouxi ad and closes this panel.
                PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().Set(CommonData.CurMapId, CommonData.GameMode, 10.0f, () =>
                {
                    CommonData.ResultBackToMain = true;
                    PanelRoot.WinPanel.GetChildPanel<UIMenuView>().Show();
                    AdsManager.Instance.ShowAds(AdsManager.Instance.jixuyouxi);
                    CloseImmediate(false);
                });

                SceneManager.LoadScene("game");
            }
        }

        /// <summary>
        /// Pays coinAward again only when state is true and the latch is unset. For example, a rank
        /// worth 50 coins leaves the player 100 richer from this round. It also hides LookAt and
        /// moves Continue back up; a false state changes nothing.
        /// </summary>
        private void AdsDone(string name, bool state)
        {
            UnityEngine.Debug.LogError("  name ==============  " + name + " ,  coinAward === "+coinAward);
            if (!adsDoneState && state)
            {
                adsDoneState = true;
                CommonData.ClickDoubleAward = true;
                Btn_LookAt.gameObject.SetActive(false);
                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -390.0f);
                HoleDataMgr.UserData.DoubleCoinAwardCount++;
                HoleDataMgr.UserData.CurCoin += coinAward;
                PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel").Init("+" + coinAward);
       
                
            }
        }
        /// <summary>
        /// Clears game-over state, resets the scene and camera greyscale, and closes this panel. It
        /// clears the trial and reward flags so the next round counts normally, then reloads
        /// CommonData.SceneName. The reused loading panel's callback opens the play panel and
        /// dispatches GameStart with 2. Both parameters are ignored, so callers pass string.Empty
        /// and true.
        /// </summary>
        private void AdsContinueDone(string name, bool state)
        {
            CommonData.SetGameOver(false);
            SceneMgr.Instance.ResetScene();
            SceneMgr.Instance.FollowCamera.ActiveGrey(false);
            CloseImmediate(false);
            CommonData.IsTryLockMap = false;
            CommonData.IsTryUsingSkin = false;
            CommonData.ResultBackToMain = false;
            CommonData.ClickDoubleAward = false;
            SceneManager.LoadScene(CommonData.SceneName);

            PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().Set(CommonData.CurMapId, CommonData.GameMode, 2.0f, () =>
            {
                PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlay/UiPlayPanel").Show();
                EventControl.Dispatch<int>(this, "GameStart", 2);
            });
        }

        /// <summary>
        /// 显示玩家的位次
        /// </summary>
        void ShowPlayersRank()
        {
            // PlayGameCount is incremented before the check, so the jiesuanjiemian ad appears from
            // the third recorded round onward.
            HoleDataMgr.UserData.PlayGameCount++;
            coinAward = 0;
            if(HoleDataMgr.UserData.PlayGameCount > 2)
            {
                AdsManager.Instance.ShowAds(AdsManager.Instance.jiesuanjiemian);
            }
            CommonData.PlayMapGameCount++;
            // Trial map rounds still count as map plays but not as skin plays, and below they skip
            // the max score update.
            if(!CommonData.IsTryLockMap)
            {
                CommonData.PlaySkinGameCount++;
            }
            // Default title, kept only when the local player is not found in the first seven rows.
            gameObject.GetTextByName("Lab_Title").text = "吃鸡狂魔";

            var gridTr = transform.GetChildByName("Tr_ItemGrid");
            for (int i = 0; i < PlayerPool.GetPlayers().Count; i++)
            {
                // Only seven grid rows exist, named "0" to "6" and looked up by index, so players
                // past the seventh are skipped. Pool order is used as finishing order.
                if (i >= 7) continue;

                var itemTr = gridTr.Find(i.ToString());
              
                var player = PlayerPool.GetPlayers()[i];
    
                itemTr.GetTextByName("LabName").text = player.PlayerName;
                itemTr.GetTextByName("LabName").color = player.SkinColor;
                itemTr.GetTextByName("LabScore").text = player.Score.ToString();
                itemTr.GetTextByName("LabScore").color = player.SkinColor;
               

               
                //如果是玩家，处理分数和排位
                if (player.PlayerName == HoleDataMgr.UserData.UserName)
                {
                    // The title text id is 50001 plus the zero-based index, so first place uses
                    // 50001 and third uses 50003.
                    gameObject.GetTextByName("Lab_Title").text = MultiLanguageMgr.GetText(50001 + i);

                    if (!CommonData.IsTryLockMap)
                    {
                        HoleDataMgr.UserData.SetMaxScore(player.Score,CommonData.CurMapId);
                    }
                    
                    // LastRank is one-based. First place extends the WinCount streak and any other
                    // place resets it to 0.
                    HoleDataMgr.UserData.LastRank = i+1;
                    if(i > 0)
                    {
                        HoleDataMgr.UserData.WinCount = 0;
                    }
                    else
                    {
                        HoleDataMgr.UserData.WinCount++;
                    }
                  
                    int rewardXing = xingArray[i];
                    // RewardXing is keyed by the one-based rank string, and field 2 holds the coin
                    // amount. int.Parse below throws if that field is not a whole number.
                    string rewardCoin = ConfigMgr.RewardXing[(i+1).ToString()][2];
                    gameObject.GetTextByName("Lab_Xing").text = $"+{rewardXing}{MultiLanguageMgr.GetText(51001)}";
                    gameObject.GetTextByName("Lab_Glod").text = $"+{rewardCoin}{MultiLanguageMgr.GetText(51002)}";
                    // Stored so AdsDone can grant the same amount again.
                    coinAward = int.Parse(rewardCoin);
                    HoleDataMgr.UserData.CurCoin += coinAward;
                    HoleDataMgr.UserData.CurExp += rewardXing;
                    
                    //获取等级
                    //发送第多少名
                    Singleton<SDKManager>.Instance.EventResult(HoleDataMgr.UserData.Level.ToString(), (i+1).ToString());
                    
                }

            }
        }

        protected override void OnDestroy()
        {
            // Reset before base cleanup; the listeners are removed last.
            adsDoneState = false;
                
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }
    }
}
