using System;
using UnityEngine;
using UnityEngine.UI;

namespace SoulEngine
{
    public static class UnityExtend
    {
        /// <summary> Instantiates the prefab under parent at a zero local position. </summary>
        public static GameObject CreateLocalChild(this GameObject parent, GameObject prefab)
        {
            GameObject go = UnityEngine.Object.Instantiate(prefab, parent.transform);
            go.transform.localPosition = Vector3.zero;
            return go;
        }

        /// <summary> The first descendant of that name, inactive ones included; null if none. </summary>
        public static Transform GetChildByName(this Transform parent, string childName)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                Transform found = child.name == childName ? child : child.GetChildByName(childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static Text GetTextByName(this Transform parent, string childName) => parent.GetChildByName(childName)?.GetComponent<Text>();
        public static Text GetTextByName(this GameObject parent, string childName) => parent.transform.GetTextByName(childName);
        public static Image GetImageByName(this Transform parent, string childName) => parent.GetChildByName(childName)?.GetComponent<Image>();
        public static Image GetImageByName(this GameObject parent, string childName) => parent.transform.GetImageByName(childName);

        /// <summary> Hides the direct children. </summary>
        public static void HideAllChild(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                parent.GetChild(i).gameObject.SetActive(false);
            }
        }

        /// <summary> Runs the callback once after delay seconds. </summary>
        public static void Invoke(this GameObject go, float delay, Action callback)
        {
            Timer timer = go.AddComponent<Timer>();
            timer.StartInvokeRepeating(delay, delay, () =>
            {
                UnityEngine.Object.Destroy(timer);
                callback();
            });
        }

        /// <summary> Calls action every interval seconds until total seconds have passed. </summary>
        public static void StartTimer(GameObject go, float time, float interval, Action callback)
        {
            go.AddComponent<Timer>().StartInvokeRepeating(time, interval, callback);
        }
    }
}
