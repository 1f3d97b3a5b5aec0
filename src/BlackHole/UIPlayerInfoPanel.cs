/*
 * Shows the player's level badge, experience bar and coin count, read from HoleDataMgr.UserData
 * and the user-level config. Each Show first applies any pending level-up through UserUpLevel,
 * then redraws with the resulting level and experience, while a "CoinUpdate" event refreshes just
 * the coin label.
 */
using UnityEngine;
using SoulEngine.UI;
using UnityEngine.UI;
using SoulEngine;
using UnityEngine.SceneManagement;



namespace BlackHole
{
    public  class UIPlayerInfoPanel:UiPanel
    {
        public Transform TrBadge;
        public Image ExpSlider;
        public int DuanWei;
        public Text Lab_Coin;

        public GameObject Obj_Anchor_LeftUp;
        // user exp
        public int Level;
        public int CurExp;
        public int UpLevelNeedExp;
        public string Badge;
        protected override void Awake()
        {
            base.Awake();
            Lab_Coin = UIComponents["Lab_Coin"] as Text;
            TrBadge = UIComponents["Tr_Bedge"] as Transform;
            ExpSlider = UIComponents["Img_Exp"] as Image;

            Obj_Anchor_LeftUp = UIComponents["Obj_Anchor_LeftUp"] as GameObject;

            EventControl.AddListener(this, "CoinUpdate", UserCoinUpdate);

            ScreenAdapter.Instance.ChangeTopAnchor(Obj_Anchor_LeftUp.transform);
        }

        private void UserCoinUpdate()
        {
             Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        }

        public override void Show()
        {

            base.Show();
            // Must run before UpdatePlayerInfo so the fields passed there hold the level and
            // experience after any level-up.
            UserUpLevel();
            UpdatePlayerInfo(Level , CurExp , UpLevelNeedExp);
        }
        
        /// <summary> 玩家升级 </summary>
        public void UserUpLevel()
        {
            CurExp = HoleDataMgr.UserData.CurExp;
            Level = HoleDataMgr.UserData.Level;
            // Column 1 of a level row is the experience needed and column 2 the badge; a level
            // missing from the config keeps the previous UpLevelNeedExp.
            if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
            {
                UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()][1]);
                Badge = ConfigMgr.UserLevelConfig[Level.ToString()][2];
            }
           
            // Raises at most one level per call: with 120 experience and 100 needed, the result is
            // one level more with 20 left, even if that would also cover the next level.
            if (CurExp >= UpLevelNeedExp)
            {
                CurExp = CurExp - UpLevelNeedExp;
                Level += 1;
                HoleDataMgr.UserData.CurExp = CurExp;
                HoleDataMgr.UserData.Level = Level;
                // The saved level and experience are already written here; above level 21 only the
                // new requirement and the level-up popup are skipped.
                if (Level> 21)
                {
                    return;
                }
                if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
                {
                    UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()][1]);
                }
                
                PanelRoot.TipsPanel.NewChildPanel<UiUpLevelPanel>("UI/UiTips/UiUpLevelPanel", LoadType.Resources).UpdateUpLevelInfo(Level);   
            }

           
        }
        public void UpdatePlayerInfo(int level,int curExp,int maxExp)
        {
            if (level>21)
            {
                return;
            }
            SetDuanweiAndXing(TrBadge, level);
            // Example: 30 experience of 120 needed fills a quarter of the bar (0.25).
            ExpSlider.fillAmount = curExp *1f  / maxExp;
            Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        }
        private void SetDuanweiAndXing(Transform trParent, int level)
        {
            int duanwei = 0, xing = 0;

            // Levels 1–6 use tiers 1–2 with three stars each, later levels tiers from 3 with five
            // stars each: level 5 gives tier 2, star 2; level 7 gives tier 3, star 1; level 21
            // gives tier 5, star 5.
            if (level <= 6)
            {
                duanwei = ((level - 1) / 3) + 1;
                xing = ((level - 1) % 3) + 1;
            }
            else
            {
                duanwei = ((level - 6 - 1) / 5) + 3;
                xing = ((level - 6 - 1) % 5) + 1;
            }


            UnityExtend.HideAllChild(trParent);
            // Tier children are found by their number as name; a missing tier leaves the whole
            // badge hidden and DuanWei unchanged.
            Transform trDuanwei = trParent.Find(duanwei.ToString());
            if (trDuanwei == null)
            {
                return;
            }
            trDuanwei.gameObject.SetActive(true);
            UnityExtend.HideAllChild(trDuanwei);

            for (int i = 0; i < xing ; i++)
            {
                trDuanwei.GetChild(i).gameObject.SetActive(true);
            }
            DuanWei = duanwei;
        }
    }
}
