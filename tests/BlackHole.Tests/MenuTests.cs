/*
 * Drives the main menu through the test host. Tests save a user into PlayerPrefs, launch the game,
 * and click buttons by object name or dispatch the events the ad system would send. They then read
 * the live UserData, which objects are shown and the label texts. Each click runs one frame after
 * it, and timers such as the free-coin wait or the autosave only move when Host.Wait runs more
 * frames.
 */
using System;
using System.Linq;
using SoulEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BlackHole.Tests
{
    /// <summary> The menu: start, level-up, daily login, mode, skins, rewards, settings, purchase, data. </summary>
    public class MenuTests : GameTest
    {
        [Fact]
        public void StartShowsTheMenu()
        {
            SaveUser(u =>
            {
                u.CurCoin = 120;
                u.Level = 5;
                u.CurExp = 7;
                u.UserName = "Neo";
                u.GameModel = 2;
            });
            Launch();
            Assert.Equal("120", Text("Lab_Coin"));
            Transform badge = Find<UIPlayerInfoPanel>().TrBadge;
            Assert.True(badge.Find("2").gameObject.activeSelf);
            // The badge group is the child named 2, and exactly two of its first three children
            // are expected to be on for level 5.
            Assert.Equal(2, Enumerable.Range(0, 3).Count(i => badge.Find("2").GetChild(i).gameObject.activeSelf));
            // Seven saved points over 35 put the bar at 0.2, compared to three decimal places.
            Assert.Equal(7 / 35f, Find<UIPlayerInfoPanel>().ExpSlider.fillAmount, 3);
            Assert.Equal("Neo", Find<InputField>().text);
            Assert.True(Shown("Obj_ModeTag2") && !Shown("Obj_ModeTag1"));
            Assert.Equal(new[] { false, false, true }, new[] { 0, 1, 2 }.Select(i => SceneMgr.MiniScenesController.transform.Find("Map_" + i).Find("Lock").gameObject.activeSelf));
        }

        [Fact]
        public void LevelUpOnMenuShow()
        {
            // 40 saved points with no level set are expected to become level 2 with 25 left over,
            // so the rise happens as soon as the menu shows.
            SaveUser(u => u.CurExp = 40);
            Launch();
            Assert.Equal(2, User.Level);
            Assert.Equal(25, User.CurExp);
            Assert.Equal("2", Text("Lab_Level"));
            Assert.Equal(1f, Find<UIPlayerInfoPanel>().ExpSlider.fillAmount);
            Click("Btn_Close");
            Assert.False(Shown("Lab_Level"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DailyLoginResetsCountersOnANewDayOnly(bool newDay)
        {
            // Today as a six-digit year, month and day number, formatted with the invariant
            // culture so the machine's locale does not change it.
            int today = int.Parse(DateTime.Now.ToString("yyMMdd", System.Globalization.CultureInfo.InvariantCulture));
            SaveUser(u =>
            {
                // For a new day the stamp only has to differ from today: 1, or 2 if today itself
                // were 1.
                u.LoignTime = !newDay ? today : today == 1 ? 2 : 1;
                u.LoignCount = 4;
                u.GiftCoinCount = 3;
                u.DoubleCoinAwardCount = 2;
            });
            Launch();
            Host.Step(0.1f);
            // A new day writes today, counts the login up from 4 to 5 and zeroes both daily
            // counters; the same day leaves 4, 3 and 2 untouched.
            Assert.Equal(newDay ? (today, 5, 0, 0) : (today, 4, 3, 2), (User.LoignTime, User.LoignCount, User.GiftCoinCount, User.DoubleCoinAwardCount));
        }

        [Fact]
        public void ModeChoicePopup()
        {
            Launch();
            Click("Btn_Mode");
            Assert.True(Shown("Btn_Tr_2"));
            Assert.False(Shown("Map_0"));
            Click("Btn_Tr_2");
            Assert.Equal((2, 2), (User.GameModel, CommonData.GameMode));
            Assert.False(Shown("Btn_Tr_2"));
            Assert.True(Shown("Map_0") && Shown("Obj_ModeTag2") && !Shown("Obj_ModeTag1"));
        }

        [Fact]
        public void SkinPanelBuysOrChoosesASkin()
        {
            SaveUser(u => u.CurCoin = 150);
            Launch();
            Click("Btn_Skin");
            Click("Skin_2");
            Assert.Equal((0, 150), (User.CurSkin, User.CurCoin));
            Click("Skin_1");
            // Skin 1 is bought and chosen: 150 - 100 = 50, and the coin label follows.
            Assert.Equal((1, 50), (User.CurSkin, User.CurCoin));
            Assert.Equal("50", Text("Lab_Coin"));
            Click("Skin_0");
            Assert.Equal(0, User.CurSkin);
            Click("Skin_1");
            Assert.Equal(50, User.CurCoin);
            Click("Btn_Close");
            Assert.Null(Find<UiSkinPanel>());
            UiMenuMediator mediator = Find<UiMenuMediator>();
            // The last skin clicked, 1, stays as the menu's temporary skin after the skin panel is
            // destroyed.
            Assert.Equal(1, mediator.tempSkinId);
            Assert.True(mediator.Skin.gameObject.activeInHierarchy && Shown("Map_0"));
        }

        [Fact]
        public void FreeCoinsByAdWithTheDailyLimit()
        {
            AdsManager.Instance.SetReadyForTest(true);
            Launch();
            Click("Btn_FreeCoin");
            // Ads_GiftCoin is sent as the ad system would report it; the coins are only paid by
            // the following Btn_Get.
            EventControl.Dispatch<string, bool>(this, "Ads_GiftCoin", "jinbi", false);
            Click("Btn_Get");
            // One gift pays 100 coins to a user who had none and counts one use.
            Assert.Equal((100, 1), (User.CurCoin, User.GiftCoinCount));
            Assert.Equal("100", Text("Lab_Coin"));
            Assert.False(Shown("Btn_FreeCoin"));

            // At the daily limit the button stays hidden even after 30 seconds of frames.
            User.GiftCoinCount = CommonData.FreeCoinCount;
            Host.Wait(30.1f);
            Assert.False(Shown("Btn_FreeCoin"));
            User.GiftCoinCount = 0;
            // Back under the limit, RandomMainBtn shows the button at once, with no wait.
            EventControl.Dispatch(this, "RandomMainBtn");
            Assert.True(Shown("Btn_FreeCoin"));
        }

        [Fact]
        public void FreeSkinByAd()
        {
            Launch();
            Assert.False(Shown("Btn_FreeSkin"));
            AdsManager.Instance.SetReadyForTest(true);
            // The free-skin button only appears after ads become ready and the main buttons are
            // chosen again.
            EventControl.Dispatch(this, "RandomMainBtn");
            Click("Btn_FreeSkin");
            EventControl.Dispatch<string, bool>(this, "Ads_GiftSkin", "mingripifu", false);
            // The ad event alone grants nothing; Btn_Get gives the skin and closes the offer.
            Assert.False(User.IsGetSkin(CommonData.WatchAdsSkin));
            Click("Btn_Get");
            Assert.True(User.IsGetSkin(CommonData.WatchAdsSkin));
            Assert.False(Shown("Btn_FreeSkin") || Shown("Btn_Get"));
        }

        [Fact]
        public void Settings()
        {
            Launch();
            Click("Btn_Setting");
            Click("Btn_Shock");
            Assert.Equal(0, User.setting.ShockOpen);
            Assert.False(Shown("Obj_ShockOn"));
            Click("Btn_Graphic");
            Assert.Equal(1, User.setting.GraphicLevel);
            // Graphic level 1 turns the scene light's shadows off; the next click brings back soft
            // shadows.
            Assert.Equal(LightShadows.None, Find<Light>().shadows);
            Click("Btn_Graphic");
            Assert.Equal(LightShadows.Soft, Find<Light>().shadows);
            Click("Btn_Close");
            Assert.False(Shown("Btn_Shock"));
        }

        [Fact]
        public void RemoveAdsPurchaseIsUnpaidUnlessPaid()
        {
            Launch();
            UiMenuMediator mediator = Find<UiMenuMediator>();
            mediator.RemoveAds();
            Assert.Equal(0, User.RemoveAds);
            SDKManager.Instance.SetPaidForTest(true);
            mediator.RemoveAds();
            Assert.Equal(1, User.RemoveAds);
            // The paid purchase is saved straight away, without waiting for the autosave.
            Assert.Contains("\"RemoveAds\":1", PlayerPrefs.GetString("HoleUserData"));
        }

        [Fact]
        public void OldKeysAreMigratedThenAutosaved()
        {
            // With no HoleUserData saved, the separate keys are read into UserData at launch and
            // then written as HoleUserData.
            PlayerPrefs.SetInt(PrefsData.PlayerLevel, 4);
            PlayerPrefs.SetString("UserLevel", "9,0");
            PlayerPrefs.SetInt("PlayerCurCoin", 300);
            PlayerPrefs.SetString("PlayerName", "Old");
            PlayerPrefs.SetInt(PrefsData.EateLouMaxCount, 7);
            PlayerPrefs.SetInt("GraphicLevel", 1);
            Launch();
            // The level comes from PrefsData.PlayerLevel as 4, not from the "9,0" UserLevel
            // string.
            Assert.Equal((4, 300, "Old", 7, 1), (User.Level, User.CurCoin, User.UserName, User.EateLouMaxCount, User.setting.GraphicLevel));
            Assert.Equal(LightShadows.None, Find<Light>().shadows);
            Assert.Contains("\"CurCoin\":300", PlayerPrefs.GetString("HoleUserData"));

            User.CurCoin = 301;
            // A change made without any save call reaches PlayerPrefs within 1.1 seconds of
            // frames.
            Host.Wait(1.1f);
            Assert.Contains("\"CurCoin\":301", PlayerPrefs.GetString("HoleUserData"));
        }

        [Fact]
        public void AdsAndSharePanelsOpenAndClose()
        {
            Launch();
            Click("Btn_Ads");
            Assert.True(Shown("Lab_Text"));
            Click("Btn_Close");
            Assert.False(Shown("Lab_Text"));
            UiMenuPanel menu = Find<UiMenuPanel>();
            menu.BtnClick(menu.Btn_Share.gameObject);
            Assert.Equal("http://localhost:8080/share/", Text("Lab_Url"));
            Click("Btn_Close");
            Assert.False(Shown("Lab_Url"));
        }
    }
}
