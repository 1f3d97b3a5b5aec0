using System;
using UnityEngine;

namespace SoulEngine
{
    public class JoystickData
    {
        public float radians;
        public float angle360;
        public float power;
    }

    /// <summary> While the mouse or finger is down, sends the offset from where it went down every frame. </summary>
    public class Joystick : MonoBehaviour
    {
        // A plain field, not an event: a player clears it from outside.
        public static Action<JoystickData> OnTouchMove;

        public float Radius = 100;
        Vector3 _downPosition;
        readonly JoystickData _data = new JoystickData();

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _downPosition = Input.mousePosition;
            }
            if (!Input.GetMouseButton(0))
            {
                return;
            }
            Vector3 offset = Input.mousePosition - _downPosition;
            _data.radians = Mathf.Atan2(offset.y, offset.x);
            _data.angle360 = Mathf.Repeat(_data.radians * Mathf.Rad2Deg, 360);
            _data.power = Mathf.Clamp01(new Vector3(offset.x, offset.y, 0).magnitude / Radius);
            OnTouchMove?.Invoke(_data);
        }
    }
}
