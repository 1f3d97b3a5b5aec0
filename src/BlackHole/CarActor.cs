/*
 * Moves the object back and forth along its forward axis while its AI flag is on, reversing after
 * each Distance of travel. ReStart uses the position recorded in Awake to put it back and turn the
 * AI on again. ShipTrigger and DinosaurTrigger inherit this unchanged.
 */
using UnityEngine;

namespace BlackHole
{
    /// <summary> Drives to and fro along its forward while its AI is on. </summary>
    public class CarActor : MonoBehaviour
    {
        public float Speed = 3;
        public float Distance = 10;
        Vector3 _startPosition;
        float _driven;
        int _direction = 1;
        bool _isAI = true;

        void Awake()
        {
            _startPosition = transform.position;
        }

        void Update()
        {
            if (!_isAI)
            {
                return;
            }
            float step = Speed * Time.deltaTime;
            // With Speed 3 and Distance 10 it reverses after about 3.3 s. Because _driven resets
            // to 0 rather than keeping the remainder, each leg can run up to one frame's step past
            // Distance.
            transform.position += transform.forward * (step * _direction);
            _driven += step;
            if (_driven >= Distance)
            {
                _driven = 0;
                _direction = -_direction;
            }
        }

        public void StopAI()
        {
            _isAI = false;
        }

        public void StartAI()
        {
            _isAI = true;
        }

        /// <summary> Back where it began, kinematic, on the building layer, AI on. </summary>
        public void ReStart()
        {
            transform.position = _startPosition;
            _driven = 0;
            _direction = 1;
            Rigidbody body = GetComponent<Rigidbody>();
            // The Rigidbody is optional; without one, only the position, layer and AI are reset.
            if (body != null)
            {
                body.isKinematic = true;
                body.velocity = Vector3.zero;
            }
            gameObject.layer = LayerMgr.Building;
            StartAI();
        }
    }

    public class ShipTrigger : CarActor
    {
    }

    public class DinosaurTrigger : CarActor
    {
    }
}
