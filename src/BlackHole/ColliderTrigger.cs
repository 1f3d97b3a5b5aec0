/*
 * Pulls objects inside a hole's trigger volume downward and decides whether the hole has swallowed
 * them. While an object stays inside a live hole, its rigidbody is pushed down. If the hole's
 * radius is large enough, the object is moved onto the hole's layer and any car, ship or dinosaur
 * AI on it is stopped. On exit, an object claimed onto the parent's layer either counts as eaten
 * (it fell below y -0.5 and is credited to this hole's player) or is released back to the building
 * layer with its AI resumed. Set must be called before any trigger event, because every handler
 * reads _player.
 */
using UnityEngine;

namespace BlackHole
{
    public class ColliderTrigger : MonoBehaviour
    {
        BasePlayer _player;
        System.Action<BaseBuilding> _onTriggerExitCallBack;
        Rigidbody _rigidbody;
        BaseBuilding _building;
        Vector3 _enterPosition;
        public void Set(BasePlayer player, System.Action<BaseBuilding> callback)
        {
            _player = player;
            _onTriggerExitCallBack = callback;
        }
        void OnTriggerEnter(Collider c)
        {
            // Each entering collider overwrites this, so it holds the hole's position at the most
            // recent entry.
            _enterPosition = _player.transform.position;
        }
        void OnTriggerStay(Collider c)
        {
            // A dead hole releases anything it had claimed back to layer 8, and its AI resumes
            // (ships and dinosaurs are cars too).
            if (_player.IsDead)
            {
                // Only objects this hole had claimed onto its own layer are released; other
                // objects in a dead hole's volume are left alone.
                if (c.gameObject.layer == _player.gameObject.layer)
                {
                    c.gameObject.layer = LayerMgr.Building;
                    CarActor car = c.gameObject.GetComponent<CarActor>();
                    if (car != null)
                    {
                        car.StartAI();
                    }
                }
                return;
            }
            // These fields are reused scratch values, overwritten for each collider on every
            // physics step.
            _rigidbody = c.GetComponent<Rigidbody>();
            if (_rigidbody != null)
            {
                // Scaling by mass gives every body the same downward acceleration of 100 units/s²
                // under the default force mode, whether it is light or heavy. Clearing isKinematic
                // lets physics actually move it.
                _rigidbody.AddForce(Vector3.down * 100 * _rigidbody.mass);
                _rigidbody.isKinematic = false;
            }
            _building = c.gameObject.GetComponent<BaseBuilding>();
            // Example: hole radius 3 and EatedSize 2.5 means the object is claimed; with EatedSize
            // 4 it is only pushed and keeps its layer.
            if (_building != null && _player.HoleRadius >= _building.EatedSize)
            {
                c.gameObject.layer = _player.gameObject.layer;
                _building.CurLayer = _player.gameObject.layer;
                CarActor car = c.gameObject.GetComponent<CarActor>();
                if (car != null)
                {
                    car.StopAI();
                }
                ShipTrigger ship = c.gameObject.GetComponent<ShipTrigger>();
                if (ship != null)
                {
                    ship.StopAI();
                }
                DinosaurTrigger dinosaur = c.gameObject.GetComponent<DinosaurTrigger>();
                if (dinosaur != null)
                {
                    dinosaur.StopAI();
                }
            }
        }
        void OnTriggerExit(Collider c)
        {
            // Only objects on the parent's layer (those claimed in OnTriggerStay) are handled;
            // anything else leaving the volume is ignored.
            if (c.gameObject.layer != this.transform.parent.gameObject.layer)
            {
                return;
            }

            if (c.transform.position.y < -0.5f)
            {
                // This assumes a BaseBuilding component, which holds for claimed objects because
                // claiming required one. Setting EatedAction routes the score for this object to
                // this hole's player.
                c.gameObject.GetComponent<BaseBuilding>().EatedAction = _player.AddScore;
                ShipTrigger ship = c.GetComponent<ShipTrigger>();
                if (ship != null)
                {
                    ship.ReStart();
                }
                DinosaurTrigger dinosaur = c.gameObject.GetComponent<DinosaurTrigger>();
                if (dinosaur != null)
                {
                    dinosaur.ReStart();
                }
            }
            else
            {
                // The object left at the rim instead of falling in, so the claim is reversed: it
                // returns to the building layer and its AI resumes.
                c.gameObject.layer = LayerMgr.Building;
                CarActor car = c.gameObject.GetComponent<CarActor>();
                if (car != null)
                {
                    car.StartAI();
                }
                ShipTrigger ship = c.gameObject.GetComponent<ShipTrigger>();
                if (ship != null)
                {
                    ship.StartAI();
                }
                DinosaurTrigger dinosaur = c.gameObject.GetComponent<DinosaurTrigger>();
                if (dinosaur != null)
                {
                    dinosaur.StartAI();
                }
            }
        }
    }
}
