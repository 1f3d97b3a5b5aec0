/*
 * Human-controlled hole driven by joystick events. Awake places it at a fixed start point, takes
 * its name and level from saved user data, and adds a Timer for the resurrection countdown.
 * SetCamera attaches a FollowCamera, which is then moved along with every joystick step and
 * re-zoomed on level-up once the game has started. Being killed in game mode 1 shows a countdown
 * overlay, and every death is broadcast as an "IsDead" event.
 */
using UnityEngine;
using SoulEngine;
using DG.Tweening;

namespace BlackHole
{
    public class Player : BasePlayer
    {
        Timer _downTimer;

        public FollowCamera FollowCamera
        {
            get;
            private set;
        }
        protected override void Awake()
        {
            base.Awake();
            this.transform.position = new Vector3(50, 0, 32);
            this.PlayerName = HoleDataMgr.UserData.UserName;
            this.PlayerLevel = HoleDataMgr.UserData.Level;
            _downTimer = this.gameObject.AddComponent<Timer>();
        }
        public void SetCamera(FollowCamera camera)
        {
            this.FollowCamera = camera;
            // The zoom for the current HoleLevel is applied immediately, and the rig is snapped to
            // the hole so the view does not tween from elsewhere.
            this.FollowCamera.ChangeDistance(HoleLevel);
            this.FollowCamera.transform.position = this.transform.position;
        }
        float radians;
        protected override void Start()
        {
            base.Start();
            Joystick.OnTouchMove += OnJoystickMove;
        }
        public override void IsKilled(BasePlayer player)
        {
            base.IsKilled(player);
            if (CommonData.GameMode == 1)
            {
                Transform tr = this.transform.Find("Resurrection");
                tr.gameObject.SetActive(true);
                // The timer ticks every 0.1 s. The fill shows the elapsed fraction and the label
                // shows remaining whole seconds plus one. For example, with ResurrectionTime 5 and
                // 1.3 s elapsed, the label reads (int)3.7+1 = 4.
                _downTimer.StartInvokeRepeating(CommonData.ResurrectionTime, 0.1f, () =>
                  {
                      tr.GetImageByName("DownTime").fillAmount = _downTimer.CurrentTime / CommonData.ResurrectionTime;
                      tr.GetTextByName("DownTimeLabel").text = (int)(CommonData.ResurrectionTime - _downTimer.CurrentTime) + 1 + string.Empty;
                      if (_downTimer.CurrentTime >= CommonData.ResurrectionTime)
                      {
                          _downTimer.CancelInvoke();
                          tr.gameObject.SetActive(false);
                      }
                  });
            }
            // This is sent in every game mode, after the base kill handling.
            EventControl.Dispatch<BasePlayer>(this, "IsDead", player);
        }
        protected override void UpLevel()
        {
            base.UpLevel();
            // The camera is re-zoomed only after the game starts, so levels gained earlier leave
            // it alone.
            if (IsGameStart)
            {
                this.FollowCamera.ChangeDistance(HoleLevel);
            }
        }
        void OnJoystickMove(JoystickData joystickData)
        {
            // The skin arrow turns with the stick even before the game starts; movement below does
            // not.
            if (Skin.TrRotate != null)
            {
                Skin.TrJiantou.gameObject.SetActive(true);
                Skin.TrRotate.localEulerAngles = new Vector3(0, -joystickData.angle360, 0);
            }
            if (!IsGameStart)
            {
                return;
            }
            // Step = stick direction * MoveSpeed * deltaTime * power. For example, radians 0,
            // power 1, speed 10 and dt 0.02 give x = 0.2 and z = 0. Translate applies it in the
            // hole's local space.
            float x = Mathf.Cos(joystickData.radians) * this.MoveSpeed * Time.deltaTime * joystickData.power;
            float z = Mathf.Sin(joystickData.radians) * this.MoveSpeed * Time.deltaTime * joystickData.power;
            var vec = new Vector3(x, 0, z);
            this.transform.Translate(vec);
            if (this.FollowCamera != null)
            {
                this.FollowCamera.transform.position = this.transform.position;
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Assigning null removes every handler on the static event, not only this one.
            Joystick.OnTouchMove = null;
        }
    }
}
