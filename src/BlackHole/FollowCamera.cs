/*
 * Camera rig that snaps its own position to TrPlayer every frame and places the child Camera
 * through local offsets. DefaultSetting resets to a fixed menu view, clears cached tweens and
 * turns grey off. PlaySetting switches to a closer play view. ChangeDistance tweens the camera to
 * the per-level values in ConfigMgr.CameraConfig. SceneCamera is looked up lazily in Awake and
 * DefaultSetting, and PlaySetting, ChangeDistance and ActiveGrey all depend on it being found.
 */
using UnityEngine;
using DG.Tweening;

namespace BlackHole
{
    public class FollowCamera : MonoBehaviour
    {
        public Transform TrPlayer;

        public Camera SceneCamera
        {
            get;
            private set;
        }
        void Awake()
        {
            if (this.SceneCamera == null)
            {
                this.SceneCamera = this.gameObject.GetComponentInChildren<Camera>();
            }
        }
        void Update()
        {
            if (this.TrPlayer != null)
            {
                this.transform.position = this.TrPlayer.position;
            }
        }
        public void DefaultSetting()
        {
            DOTween.ClearCachedTweens();
            this.transform.position = new Vector3(55, 0, 39);
            this.transform.localScale = Vector3.one;
            QualitySettings.shadowDistance = 100;
            if (this.SceneCamera == null)
            {
                this.SceneCamera = this.gameObject.GetComponentInChildren<Camera>();
            }
            this.SceneCamera.transform.localPosition = new Vector3(0, 25, -25);
            this.SceneCamera.fieldOfView = 60;
            this.SceneCamera.transform.localEulerAngles = new Vector3(45, 0, 0);
            ActiveGrey(false);
        }
        public void PlaySetting()
        {
            this.transform.localScale = Vector3.one * 0.75f;
            QualitySettings.shadowDistance = 60;
            this.SceneCamera.transform.localPosition = new Vector3(0, 17.23f, -13f);
            this.SceneCamera.transform.localEulerAngles = new Vector3(55, 0, 0);
        }
        /// <summary>
        /// A level with no config row leaves the camera unchanged. Row entries 1 to 4 are the local
        /// y, local z, pitch angle and field of view; entry 0 is not read.
        /// </summary>
        public void ChangeDistance(int level)
        {
            if (!ConfigMgr.CameraConfig.ContainsKey(level.ToString()))
            {
                return;
            }
            string[] strs = ConfigMgr.CameraConfig[level.ToString()];
            Vector3 cameraLocalPos = new Vector3(0, float.Parse(strs[1]), float.Parse(strs[2]));
            SceneCamera.transform.DOLocalMove(cameraLocalPos, 0.3f).SetEase(Ease.OutExpo);
            Vector3 cameraLocalEuler = new Vector3(float.Parse(strs[3]),0,0);
            SceneCamera.transform.DORotate(cameraLocalEuler, 0.2f).SetEase(Ease.Linear);
            // The field of view changes at once, while position and rotation animate over 0.3 s
            // and 0.2 s.
            SceneCamera.fieldOfView = float.Parse(strs[4]);
            // Shadow distance grows by 20 per level, for example level 3 gives 3*20+60 = 120.
            QualitySettings.shadowDistance = level * 20 + 60;
        }
        public void ActiveGrey(bool state)
        {
            // The camera object must carry a GreyShaderController, or this throws.
            this.SceneCamera.gameObject.GetComponent<GreyShaderController>().enabled = state;
        }
    }
}
