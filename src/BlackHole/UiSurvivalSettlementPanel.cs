/*
 * Shows the result of a survival round for a rank supplied by the caller and pays the configured
 * coin and experience rewards. Awake wires the components, button layout, delayed button reveal
 * and ad listeners. ShowResult must then be called to display the panel, count the round and set
 * coinAward. AdsDone pays coinAward a second time, once, if the jianglifanbei ad succeeds.
 * Continue restarts the round through AdsContinueDone, and Return goes back to the menu behind a
 * loading panel.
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
    public class UiSurvivalSettlementPanel : UiPanel
    {
        public Text TitleLab;
        public Text BeEatLab;
        public Text RankLab;
        public Text RewardLab;
        public Text Lab_Glod;
        public Button Btn_Continue;
        public Button Btn_LookAt;
        public Button Btn_Return;

        /// <summary>
        /// One-shot latch for the doubled reward on this panel instance.
        /// </summary>
        private bool adsDoneState;
        /// <summary>
        /// Coins for the rank passed to ShowResult. It stays 0 when the rank has no entry in
        /// RewardXing, so a doubled reward then adds nothing.
        /// </summary>
        public int coinAward;
     

        protected override void Awake()
        {
            base.Awake();
            TitleLab = (Text)UIComponents["Lab_Title"];
            BeEatLab = (Text)UIComponents["Lab_BeEat"];
            RankLab = (Text)UIComponents["Lab_Rank"];
            RewardLab = (Text)UIComponents["Lab_Xing"];
            Lab_Glod = (Text)UIComponents["Lab_Glod"];
            Btn_LookAt = (Button)UIComponents["Btn_LookAt"];
            Btn_Continue = (Button)UIComponents["Btn_Continue"];
            Btn_Return = (Button)UIComponents["Btn_Return"];
            // With jianglifanbei ready, LookAt shows and Continue moves to -473. Without it,
            // Continue sits at -351, the same spot AdsDone restores.
            if (AdsManager.Instance.AdsReady(AdsManager.Instance.jianglifanbei))
            {
                Btn_LookAt.gameObject.SetActive(true);
                AnimMgr.Enlarge(Btn_LookAt.transform, 1.2f, 0.5f);

                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -473.0f);
            }
            else
            {
                Btn_LookAt.gameObject.SetActive(false);
                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -351.0f);
            }

            // Both buttons are hidden after the layout step and revealed after 1.5 seconds. Trial
            // map or skin rounds get only Return.
            Btn_Continue.gameObject.SetActive(false);
            Btn_Return.gameObject.SetActive(false);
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

            // Both listeners are removed together in OnDestroy.
            EventControl.AddListener<string, bool>(this, "Ads_DoubleCoinAward", AdsDone);
            EventControl.AddListener<string, bool>(this, "Ads_ContinueGame", AdsContinueDone);
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            //点击再来一局
            if(btn.name == "Btn_Continue" && Btn_Continue.enabled)
            {
                Singleton<SDKManager>.Instance.EventID(20000);
                // The condition above checks enabled, so the one-second disable stops a double
                // click from restarting twice.
                Btn_Continue.enabled = false;
                this.gameObject.Invoke(1.0f, () => { Btn_Continue.enabled = true; });
                
                //如果视频翻倍广告关闭，奖励也发放
                if (CommonData.ClickDoubleAward)
                {
                    // Both branches restart at once; any doubled coins were already credited in
                    // AdsDone.
                    AdsContinueDone(string.Empty, true);
                }
                else
                {
                    AdsContinueDone(string.Empty, true);
                }
               
            }

            //点击翻倍
            if (btn.name == "Btn_LookAt")
            {
                AdsManager.Instance.ShowAds(AdsManager.Instance.jianglifanbei);
            }

            //点击返回
            if (btn.name == "Btn_Return")
            {
                Singleton<SDKManager>.Instance.EventID(30000);
                // Sets up a 10 second loading panel, then loads the "game" scene. The panel's
                // callback closes this panel, marks the return to main, shows the menu and shows
                // the jixuyouxi ad.
                PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().Set(CommonData.CurMapId, CommonData.GameMode, 10.0f, () =>
                {
                    Close(false);
                    CommonData.ResultBackToMain = true;
                    PanelRoot.WinPanel.GetChildPanel<UIMenuView>().Show();
                    AdsManager.Instance.ShowAds(AdsManager.Instance.jixuyouxi);
                });

                SceneManager.LoadScene("game");
            }
        }

        /// <summary>
        /// Grants coinAward again only on the first successful report; a false state or a later
        /// event does nothing. For example, a 40-coin rank leaves the player 80 richer after the
        /// ad.
        /// </summary>
        void AdsDone(string name, bool state)
        {
            if (!adsDoneState && state)
            {
                adsDoneState = true;
                CommonData.ClickDoubleAward = true;
                Btn_LookAt.gameObject.SetActive(false);
                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -351.0f);
                HoleDataMgr.UserData.DoubleCoinAwardCount++;
                HoleDataMgr.UserData.CurCoin += coinAward;
                PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel").Init("+" + coinAward);
            
            }
        }

        /// <summary>
        /// Clears round state and the trial and reward flags, closes the panel and reloads
        /// CommonData.SceneName. It creates a new loading panel from its resource path, and that
        /// panel's callback opens the play panel and dispatches GameStart with 2. Both parameters
        /// are ignored.
        /// </summary>
        void AdsContinueDone(string name, bool state)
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
         

            PanelRoot.PopPanel.NewChildPanel<UiLoadingPanel>("UI/UiLoading/UiLoadingPanel").Set(CommonData.CurMapId, CommonData.GameMode, 2.0f, () =>
            {
                PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlay/UiPlayPanel").Show();
                EventControl.Dispatch<int>(this, "GameStart", 2);
            });
        }

        /// <summary>
        /// rank is one-based, and player is whoever ate the local player, if known. Counting and
        /// rewards happen on every call, so two calls count two rounds and pay twice.
        /// </summary>
        public void ShowResult(int rank, BasePlayer player = null)
        {
            Show();

            coinAward = 0;
            // This check runs before PlayGameCount is incremented below, so three earlier rounds
            // must already be recorded for the jiesuanjiemian ad to show.
            if (HoleDataMgr.UserData.PlayGameCount > 2)
            {
                AdsManager.Instance.ShowAds(AdsManager.Instance.jiesuanjiemian);
            }
            CommonData.PlayMapGameCount++;
            if(!CommonData.IsTryLockMap)
            {
                CommonData.PlaySkinGameCount++;
            }
            HoleDataMgr.UserData.PlayGameCount++;
            HoleDataMgr.UserData.LastRank = rank;
            // Rank 1 extends the win streak and any higher rank resets it to 0.
            if (rank > 1)
            {
                HoleDataMgr.UserData.WinCount = 0;
            }
            else
            {
                HoleDataMgr.UserData.WinCount++;
            }
            RankLab.text = rank.ToString();
            string rankStr = rank.ToString();
            // A rank missing from RewardXing gives no reward and leaves the reward labels
            // unchanged. Otherwise field 1 of the entry is experience and field 2 is coins, and
            // int.Parse throws on a non-numeric field.
            if (ConfigMgr.RewardXing.ContainsKey(rankStr))
            {
                coinAward = int.Parse(ConfigMgr.RewardXing[rankStr][2]);
                RewardLab.text = $"+{ConfigMgr.RewardXing[rankStr][1]}{MultiLanguageMgr.GetText(51001)}";
                Lab_Glod.text = $"+{coinAward}{MultiLanguageMgr.GetText(51002)}";
                HoleDataMgr.UserData.CurCoin += coinAward;
                HoleDataMgr.UserData.CurExp += int.Parse(ConfigMgr.RewardXing[rankStr][1]);
            }


            // Any rank above 1 shows the eaten title. The format supplies the "#" before player's
            // trimmed HoleColor, so that value is expected to be a bare hex color, and the eater's
            // name is drawn at size 60.
            if (rank > 1)
            {
                TitleLab.text = MultiLanguageMgr.GetText(51003);// "你被吃掉啦！！";
                if(player != null)
                {
                    BeEatLab.text = string.Format("{0}<color=#{1}><size=60>{2}</size></color>{3}",
                                        MultiLanguageMgr.GetText(20010),//"被",
                                        player.HoleColor.Trim(),
                                        player.PlayerName,
                                        MultiLanguageMgr.GetText(20011)//"吃掉"
                        );
                }
                else
                {
                    // Without a known eater the eaten-by line is hidden.
                    BeEatLab.gameObject.SetActive(false);
                }
                
            }
            else
            {
                TitleLab.text = MultiLanguageMgr.GetText(51004);//"无敌是多么寂寞#";
                BeEatLab.gameObject.SetActive(false);
            }
        }

        protected override void OnDestroy()
        {
            // Removes the listeners registered in Awake so no ad event reaches a destroyed panel.
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }
    }
}
