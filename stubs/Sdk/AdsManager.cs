// Stand-in for the ad network: there is no ad network here, so no ad is ready unless a test's own call says so.
using SoulEngine;
using UnityEngine;

/// <summary> An ad placement and, for a rewarded one, the event sent when its video is watched. </summary>
public class AdsItem
{
    public string Name;
    public string RewardEvent;

    public AdsItem(string name, string rewardEvent = null)
    {
        Name = name;
        RewardEvent = rewardEvent;
    }
}

public class AdsManager : Singleton<AdsManager>
{
    public AdsItem dianjimoshi = new AdsItem("dianjimoshi");
    public AdsItem jinbi = new AdsItem("jinbi", "Ads_GiftCoin");
    public AdsItem getSkinAds = new AdsItem("mingripifu", "Ads_GiftSkin");
    public AdsItem ditushiwan = new AdsItem("ditushiwan", "Ads_TryPlayMap");
    public AdsItem pifushiwan = new AdsItem("pifushiwan", "Ads_GiftSkin");
    public AdsItem gongnengjian = new AdsItem("gongnengjian");
    public AdsItem shipinchaping = new AdsItem("shipinchaping");
    public AdsItem adsIos6 = new AdsItem("adsIos6");
    public AdsItem jianglifanbei = new AdsItem("jiagnlifanbei", "Ads_DoubleCoinAward");
    public AdsItem zailaiyiju = new AdsItem("zailaiyiju");
    public AdsItem jixuyouxi = new AdsItem("jixuyouxi");
    public AdsItem jiesuanjiemian = new AdsItem("jiesuanjiemian");

    bool _ready;

    /// <summary> Stand-in only, for a test's own call: whether ads are ready. </summary>
    internal void SetReadyForTest(bool ready)
    {
        _ready = ready;
    }

    public bool AdsReady(AdsItem item) => _ready;

    /// <summary> Logs the placement; a rewarded one sends its event with (placement name, true). </summary>
    public void ShowAds(AdsItem item)
    {
        if (!_ready)
        {
            Debug.Log("No ad is ready: " + item.Name);
            return;
        }
        Debug.Log("Ad shown: " + item.Name);
        if (item.RewardEvent != null)
        {
            EventControl.Dispatch<string, bool>(this, item.RewardEvent, item.Name, true);
        }
    }
}
