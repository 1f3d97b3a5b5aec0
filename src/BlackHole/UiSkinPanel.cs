/*
 * Handles clicks on the skin panel. A Skin_{id} button first buys the skin when it is not owned
 * but unlocked, taking the price from index 4 of its SkinConfig row and dispatching CoinUpdate,
 * then selects it if owned. Btn_Close dispatches ModelChoose with true, hides the skin panel
 * through the parent menu's mediator and destroys this panel.
 */
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;

namespace BlackHole
{
    /// <summary> A Skin_{id} button per skin: an owned skin is chosen, an unlocked one is bought at its price. </summary>
    public class UiSkinPanel : UiPanel
    {
        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name.StartsWith("Skin_"))
            {
                // Substring(5) drops the five-character Skin_ prefix, so Skin_3 gives 3; a suffix
                // that is not a number throws FormatException.
                int skinId = int.Parse(btn.name.Substring(5));
                if (!HoleDataMgr.UserData.IsGetSkin(skinId) && HoleDataMgr.IsUnlock(skinId))
                {
                    HoleDataMgr.UserData.CurCoin -= int.Parse(ConfigMgr.SkinConfig[skinId.ToString()][4]);
                    HoleDataMgr.UserData.UpdateSkin(skinId, true);
                    EventControl.Dispatch(this, "CoinUpdate");
                }
                // Checked after the purchase, so a skin bought by this click is also selected by
                // it; a skin neither owned nor unlocked stays unselected.
                if (HoleDataMgr.UserData.IsGetSkin(skinId))
                {
                    HoleDataMgr.UserData.CurSkin = skinId;
                }
            }
            if (btn.name == "Btn_Close")
            {
                EventControl.Dispatch<bool>(this, "ModelChoose", true);
                ((UiMenuPanel)ParentPanel).Mediator.ActiveChangeSkinPanel(false);
                CloseImmediate(false);
            }
        }
    }
}
