using System;
using UnityEngine;

namespace SoulEngine
{
    /// <summary> Ticks through InvokeRepeating, so CancelInvoke stops it; it stops itself at the total time. </summary>
    public class Timer : MonoBehaviour
    {
        float _totalTime;
        float _repeatRate;
        int _ticks;
        Action _callback;

        /// <summary> Ticks so far times the interval, so it does not drift. </summary>
        public float CurrentTime { get; private set; }

        public void StartInvokeRepeating(float totalTime, float repeatRate, Action callback)
        {
            CancelInvoke();
            _totalTime = totalTime;
            _repeatRate = repeatRate;
            _callback = callback;
            _ticks = 0;
            CurrentTime = 0;
            InvokeRepeating("Tick", repeatRate, repeatRate);
        }

        void Tick()
        {
            _ticks++;
            CurrentTime = _ticks * _repeatRate;
            _callback?.Invoke();
            if (CurrentTime >= _totalTime)
            {
                CancelInvoke("Tick");
            }
        }
    }
}
