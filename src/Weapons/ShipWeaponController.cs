/*
 * Base for a ship's weapon controllers. Awake caches the Ship on the same GameObject, and the
 * class keeps a target for subclasses to read. A dead ship ignores new targets but can still clear
 * its current one.
 */
using StellarRaider.Player;
using StellarRaider.Ships;
using UnityEngine;

namespace  StellarRaider.Weapons
{
    public abstract class ShipWeaponController : MonoBehaviour
    {
        private Ship ship;


        [SerializeField] protected Ship target;





        protected virtual void Awake()
        {
            ship = GetComponent<Ship>();
        }

        public virtual void SetTarget(Ship newTarget)
        {
            if (!ship.IsAlive())
            {
                return;
            }
            target = newTarget;
        }

        public virtual void ClearTarget()
        {
            target = null;
        }

    }
}
