/*
 * Mode choice popup: on Show it requests a throttled interstitial through "AdsBtn" and scales its
 * background in from zero; picking mode 1 or 2 saves it to user data and CommonData and closes the
 * popup.
 */
using UnityEngine;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine.UI;
using DG.Tweening;
using BlackHole;

public class UiModelChoose : UiPanel
{

    public Transform TrContent;
    public Transform Tr_Bg1;
    private Text[] LabNames;
    bool adsCanOpen;

    protected override void Awake()
    {
        base.Awake();
        adsCanOpen = true;
        TrContent = UIComponents["Tr_Content"] as Transform;

        Tr_Bg1 = UIComponents["Tr_Bg1"] as Transform;

    }

    public override void Show()
    {
        base.Show();
        EventControl.Dispatch<AdsItem>(this,"AdsBtn", AdsManager.Instance.dianjimoshi);
        // Starting from zero scale makes every Show replay the pop-in.
        Tr_Bg1.localScale = new Vector3(0, 0, 0);
        Tr_Bg1.DOScale(1f, 0.3f).SetEase(Ease.OutExpo);
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        bool isActiveChange = false;
        // Background and close buttons only hide; "ModelChoose" still fires below.
        if (btn.name == "Btn_Bg0" || btn.name == "Btn_Close")
        {
            Hide();

        }
        if (btn.name == "Btn_Tr_1")
        {
            HoleDataMgr.UserData.GameModel = 1;
            Singleton<SDKManager>.Instance.EventID(60001);
            CommonData.SetGameMode(1);
            isActiveChange = true;
        }
        if (btn.name == "Btn_Tr_2")
        {
            Singleton<SDKManager>.Instance.EventID(60002);
            HoleDataMgr.UserData.GameModel = 2;
            CommonData.SetGameMode(2);
            isActiveChange = true;
        }

        // Dispatched on every click, including close, so the menu restores its hidden controls and
        // mode tags whenever this popup is used.
        EventControl.Dispatch<bool>(this, "ModelChoose", true);
        if (isActiveChange)
        {
           
            Hide();
        }
    }

    public override void Hide()
    {
        base.Hide();
    }
}
