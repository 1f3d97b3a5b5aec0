using SoulEngine;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// The menu's map choice: a Map_{id} button with a Lock child for each ScenesConfig row. A map is
    /// open when bought or when the level reaches its column 5.
    /// </summary>
    public class MiniScenesController : MonoBehaviour
    {
        void Awake()
        {
            foreach (string id in ConfigMgr.ScenesConfig.Keys)
            {
                transform.Find("Map_" + id).GetComponent<Button>().onClick.AddListener(() =>
                    EventControl.Dispatch<string>(this, IsOpen(id) ? "MapClick" : "MapUnlock", id));
            }
        }

        static bool IsOpen(string id) => HoleDataMgr.UserData.IsBuyCity(int.Parse(id)) || HoleDataMgr.UserData.Level >= int.Parse(ConfigMgr.ScenesConfig[id][5]);

        public void UpdateMapUnlock()
        {
            foreach (string id in ConfigMgr.ScenesConfig.Keys)
            {
                transform.Find("Map_" + id).Find("Lock").gameObject.SetActive(!IsOpen(id));
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            UpdateMapUnlock();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Active(bool state)
        {
            gameObject.SetActive(state);
        }
    }
}
