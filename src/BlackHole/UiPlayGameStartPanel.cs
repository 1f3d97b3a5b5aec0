/*
 * Counts down 3, 2, 1, 0 at the start of a round, one tick per second from Awake, then hides
 * itself and dispatches "Game_StartDownTimeFinish".
 */
using UnityEngine;
using SoulEngine;
using UnityEngine.UI;
using SoulEngine.UI;

namespace BlackHole
{
    /// <summary> 人控界面 </summary>
    public class UiPlayGameStartPanel : UiPanel
    {
        public Text LabStartGameDownTime;
        private int _startTime = 3;

        protected override void Awake()
        {
            base.Awake();
            LabStartGameDownTime = UIComponents["Lab_StartGameDownTime"] as Text;
            InvokeRepeating("StartGame", 0, 1);                                  // 开始游戏后三秒钟倒计时

        }
        protected override void Start()
        {
            base.Start();
            this.transform.localPosition = new Vector3(0f,388,0);
        }
        /// <summary>  洞外围的倒计时  </summary>
        private void StartGame()
        {

            LabStartGameDownTime.text = _startTime.ToString();
            AnimMgr.EnlargeAndShrink(LabStartGameDownTime.transform,1.6f,0.4f);
            _startTime--;
            // The fourth tick shows 0 and drops the count to −1, so the panel hides on that same
            // tick, three seconds after the first.
            if (_startTime < 0)
            {
                Hide();
                CancelInvoke();
                EventControl.Dispatch(this, "Game_StartDownTimeFinish");
            }

        }
    }
}
