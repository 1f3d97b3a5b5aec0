/*
 * Runs a round's clock. Awake sets the time from CommonData.GameEndDownTime, opens the
 * start-countdown child panel, and counts only after "Game_StartDownTimeFinish". GameOver ends the
 * round once: it stops the clock, stores the player's counts, dispatches "GameOver", greys the
 * camera, and opens the settlement panel for the mode. In mode 2, the player's "IsDead" event also
 * ends the round.
 */
using System;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// The round: the start countdown, then the round timer. The round ends when the time runs out,
    /// or in mode 2 when the player is eaten or is the last hole.
    /// </summary>
    public class UiPlayPanel : UiPanel
    {
        public Text LabTime;
        float _time;
        bool _isRunning;

        protected override void Awake()
        {
            base.Awake();
            LabTime = UIComponents["Lab_Time"] as Text;
            _time = CommonData.GameEndDownTime;
            LabTime.text = ((int)_time).ToString();
            NewChildPanel<UiPlayGameStartPanel>("UI/UiPlay/UiPlayGameStartPanel");
            EventControl.AddListener(this, "Game_StartDownTimeFinish", () => _isRunning = true);
            EventControl.AddListener<BasePlayer>(this, "IsDead", OnPlayerDead);
        }

        void Update()
        {
            if (!_isRunning)
            {
                return;
            }
            _time -= Time.deltaTime;
            // The shown number is the ceiling clamped at zero: 12.3 shows 13, and -0.02 shows 0.
            LabTime.text = ((int)Math.Ceiling(Math.Max(_time, 0))).ToString();
            if (_time <= 0)
            {
                PlayerPool.GetPlayers();
                // A mode-2 player still in at the time-out has survived.
                GameOver(CommonData.GameMode == 2 && !SceneMgr.Instance.Player.IsDead ? 1 : PlayerPool.GetPlayerRank(), null);
            }
            else if (CommonData.GameMode == 2 && PlayerPool.GetOtherPlayerCount() == 1 && !SceneMgr.Instance.Player.IsDead)
            {
                // Rank 1 when the other-player count reads 1 and the player is still alive.
                GameOver(1, null);
            }
        }

        void OnPlayerDead(BasePlayer eater)
        {
            if (_isRunning && CommonData.GameMode == 2)
            {
                // Ranks by holes still in: with 3 others left, the eaten player is 4th.
                GameOver(PlayerPool.GetOtherPlayerCount() + 1, eater);
            }
        }

        void GameOver(int rank, BasePlayer eater)
        {
            // Cleared first, so later frames and further "IsDead" events cannot call GameOver
            // again.
            _isRunning = false;
            CommonData.SetGameOver(true);
            HoleDataMgr.SetEateMaxCount(SceneMgr.Instance.Player);
            EventControl.Dispatch(this, "GameOver");
            SceneMgr.Instance.FollowCamera.ActiveGrey(true);
            CloseImmediate(false);
            if (CommonData.GameMode == 2)
            {
                // The eater is null when the round ended by time or by survival.
                PanelRoot.WinPanel.NewChildPanel<UiSurvivalSettlementPanel>("UI/UiSettlement/UiSurvivalSettlementPanel").ShowResult(rank, eater);
            }
            else
            {
                PanelRoot.WinPanel.NewChildPanel<UiSettlementPanel>("UI/UiSettlement/UiSettlementPanel");
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }
    }
}
