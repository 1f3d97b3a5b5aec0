using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SoulEngine.UI
{
    public enum LoadType
    {
        Resources,
    }

    /// <summary>
    /// A panel: Awake collects its widgets by name prefix into UIComponents and hooks every button
    /// under it to BtnClick; child panels are made from prefabs.
    /// </summary>
    public class UiPanel : MonoBehaviour
    {
        readonly List<UiPanel> _childPanels = new List<UiPanel>();

        protected Dictionary<string, Object> UIComponents { get; } = new Dictionary<string, Object>();
        public UiPanel ParentPanel { get; private set; }

        protected virtual void Awake()
        {
            foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true))
            {
                string n = t.name;
                Object widget = n.StartsWith("Btn_") ? t.GetComponent<Button>()
                    : n.StartsWith("Lab_") ? t.GetComponent<Text>()
                    : n.StartsWith("Img_") ? t.GetComponent<Image>()
                    : n.StartsWith("Input_") ? t.GetComponent<InputField>()
                    : n.StartsWith("Tr_") ? t
                    : n.StartsWith("Obj_") ? t.gameObject : null;
                if (widget != null && !UIComponents.ContainsKey(n))
                {
                    UIComponents[n] = widget;
                }
            }
            foreach (Button button in gameObject.GetComponentsInChildren<Button>(true))
            {
                GameObject go = button.gameObject;
                button.onClick.AddListener(() => BtnClick(go));
            }
        }

        protected virtual void Start()
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void BtnClick(GameObject btn)
        {
        }

        /// <summary> Always makes a new child from the prefab, with the prefab's T or an added one. </summary>
        public T NewChildPanel<T>(string path, LoadType loadType = LoadType.Resources) where T : UiPanel
        {
            GameObject go = Instantiate(Resources.Load<GameObject>(path), transform);
            T panel = go.GetComponent<T>() ?? go.AddComponent<T>();
            panel.ParentPanel = this;
            _childPanels.Add(panel);
            return panel;
        }

        /// <summary> The newest live child of type T. </summary>
        public T GetChildPanel<T>() where T : UiPanel => _childPanels.OfType<T>().LastOrDefault(p => p);

        public void HideAllChildPanel()
        {
            foreach (UiPanel panel in _childPanels.Where(p => p).ToArray())
            {
                panel.Hide();
            }
        }

        /// <summary> A short scale-down, then CloseImmediate. </summary>
        public void Close(bool isCache)
        {
            transform.DOScale(0, 0.2f);
            gameObject.Invoke(0.2f, () => CloseImmediate(isCache));
        }

        /// <summary> Hides the panel to keep it when isCache, else destroys it. </summary>
        public void CloseImmediate(bool isCache)
        {
            if (isCache)
            {
                DOTween.Kill(transform);
                transform.localScale = Vector3.one;
                Hide();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        protected virtual void OnDestroy()
        {
            if (ParentPanel)
            {
                ParentPanel._childPanels.Remove(this);
            }
        }
    }
}
