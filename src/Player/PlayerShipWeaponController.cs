/*
 * Fires the primary weapons either one per call in rotation or all together. Each shot aims at the
 * stored auto-aim point while one is set, and otherwise uses the weapon's own Fire(). Passing
 * secondary as true makes both firing methods do nothing.
 */
using StellarRaider.Weapons;

using UnityEngine;

namespace StellarRaider.Player
{
    /// <summary>
    /// Overrides the primary weapon controller sections inside the parent class.
    /// </summary>
    public class PlayerShipWeaponController : ShipWeaponController
    {
        [Header("=== Primary Weapon Settings ===")]
        [SerializeField] private WeaponMode primaryWeaponMode;
        [SerializeField] private WeaponBase[] primaryWeapons;

        private int primaryRoundRobinIndex;
        private bool validAutoAim;
        private Vector3 autoAimWorldPoint;

        public void PrimaryFire()
        {
            // A mode other than RoundRobin or All fires nothing.
            switch (primaryWeaponMode)
            {
                case WeaponMode.RoundRobin:
                    FireRoundRobin();
                    break;

                case WeaponMode.All:
                    FireAll();
                    break;
            }
        }

        public void FireRoundRobin(bool secondary = false)
        {
            // Indexing needs at least one primary weapon. When the current weapon can't fire, the
            // index stays put, so the same weapon is tried again next call.
            if (!secondary &&
                primaryWeapons[primaryRoundRobinIndex].CanFire())
            {
                if (validAutoAim)
                {
                    primaryWeapons[primaryRoundRobinIndex].Fire(autoAimWorldPoint);
                }
                else
                {
                    primaryWeapons[primaryRoundRobinIndex].Fire();
                }

                primaryRoundRobinIndex++;

                // The index wraps, so with three weapons successful shots go 0, 1, 2, 0.
                if (primaryRoundRobinIndex >= primaryWeapons.Length)
                    primaryRoundRobinIndex = 0;
            }
        }

        public void FireAll(bool secondary = false)
        {
            if (!secondary)
            {
                foreach (var weapon in primaryWeapons)
                {
                    // Weapons that can't fire are skipped without stopping the others.
                    if (weapon.CanFire())
                    {
                        if (validAutoAim)
                        {
                            weapon.Fire(autoAimWorldPoint);
                        }
                        else
                        {
                            weapon.Fire();
                        }
                    }
                }
            }
        }

        internal void SetAutoAimTarget(Vector3 point)
        {
            validAutoAim = true;
            autoAimWorldPoint = point;
        }

        internal void ClearAutoAimTarget()
        {
            // The old point is kept but ignored until a new target is set.
            validAutoAim = false;
        }
    }
}
