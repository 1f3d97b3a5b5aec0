/*
 * Holds a hole's visual skin. Each frame the skin is kept at the hole's x and z, just above the
 * ground at y 0.08. Change swaps in the prefab "Prefabs/Skins/Skin_" + index and caches its named
 * rotation, arrow and experience-bar children.
 */
using UnityEngine;
using SoulEngine;
using UnityEngine.UI;
namespace BlackHole
{
    public class HoleSkin : MonoBehaviour
    {
        public GameObject SkinObj;

        public Transform TrRotate;
        public Transform TrJiantou;
        public Image CurExpImage;

        void Awake()
        {

        }
        void Update()
        {
            if (SkinObj != null)
            {
                SkinObj.transform.position = new Vector3(this.transform.position.x, 0.08f, this.transform.position.z);
            }
        }
        public void Change(int index)
        {
            if (SkinObj != null)
            {
                // The old skin is destroyed first so only one skin instance exists under the hole.
                Destroy(SkinObj);
            }
            SkinObj = this.gameObject.CreateLocalChild(Resources.Load<GameObject>("Prefabs/Skins/Skin_" + index));
            // The prefab must contain children named Tr_Rotate, Tr_Jiantou and CurExpImage; the
            // lines below dereference them directly.
            TrRotate = SkinObj.transform.GetChildByName("Tr_Rotate");
            TrRotate.localEulerAngles = new Vector3(0, -90,0);
            TrJiantou = SkinObj.transform.GetChildByName("Tr_Jiantou");
            TrJiantou.gameObject.SetActive(false);
            CurExpImage = SkinObj.GetImageByName("CurExpImage");
            // A new skin starts with an empty bar and the arrow hidden; Player shows the arrow on
            // the first joystick move.
            CurExpImage.fillAmount = 0;
        }
    }
}
