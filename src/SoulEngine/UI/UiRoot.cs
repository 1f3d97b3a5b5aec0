using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SoulEngine.UI;

namespace SoulEngine
{
    /// <summary> The UI root: kept across scenes, it holds the canvas and the three root panels. </summary>
    public class UiRoot : MonoBehaviour
    {
        public static UiRoot uiRoot;
        public UiCanvas UiCanvas;

        void Awake()
        {
            uiRoot = this;
            DontDestroyOnLoad(gameObject);
            UiCanvas = GetComponentInChildren<UiCanvas>();
            PanelRoot.WinPanel = UiCanvas.transform.Find("WinPanel").GetComponent<UiPanel>();
            PanelRoot.PopPanel = UiCanvas.transform.Find("PopPanel").GetComponent<UiPanel>();
            PanelRoot.TipsPanel = UiCanvas.transform.Find("TipsPanel").GetComponent<UiPanel>();
        }
    }

    public class UiCanvas : MonoBehaviour
    {
        public Canvas Canvas => GetComponent<Canvas>();
    }
}

namespace SoulEngine.UI
{
    /// <summary> The root panels that windows, pop-ups and tips open on. </summary>
    public static class PanelRoot
    {
        public static UiPanel WinPanel;
        public static UiPanel PopPanel;
        public static UiPanel TipsPanel;
    }

    public class UiMediator : MonoBehaviour
    {
        /// <summary> The panel beside this mediator. </summary>
        public UiPanel Panel { get; private set; }

        protected virtual void Awake()
        {
            Panel = GetComponent<UiPanel>();
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }

    public class UiManager : UnitySingleton<UiManager>
    {
    }

    /// <summary> A group of tab buttons registered by id. </summary>
    public class STabButtonGroup : MonoBehaviour
    {
        static readonly List<STabButtonGroup> _groups = new List<STabButtonGroup>();
        public int GroupId;

        void Awake()
        {
            _groups.Add(this);
        }

        void OnDestroy()
        {
            _groups.Remove(this);
        }

        /// <summary> Makes every button of the group interactable again. </summary>
        public static void SetGroupToNormal(int groupId)
        {
            foreach (STabButtonGroup group in _groups.FindAll(g => g.GroupId == groupId))
            {
                foreach (Button button in group.GetComponentsInChildren<Button>())
                {
                    button.interactable = true;
                }
            }
        }
    }

    /// <summary> Moves top anchors below a notch on screens taller than 2:1. </summary>
    public class ScreenAdapter : Singleton<ScreenAdapter>
    {
        public const int NotchHeight = 80;

        public void ChangeTopAnchor(Transform target, int offset = NotchHeight)
        {
            if (Screen.height > 2 * Screen.width)
            {
                target.localPosition -= new Vector3(0, offset, 0);
            }
        }
    }
}
