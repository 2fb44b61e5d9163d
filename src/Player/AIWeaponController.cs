/*
 * Fires an AI ship's primary weapons at its current target, the inherited target field. It fires
 * only when that target sits inside a cone in front of aimFromPoint and a raycast reaches the
 * target before anything else. The ray's hit point becomes the aim point handed to each weapon.
 * The weapon mode picks between firing every weapon or cycling through them one per call.
 */
using StellarRaider.AI;
using StellarRaider.Weapons;
using UnityEngine;

namespace StellarRaider.Player
{
    public class AIWeaponController : ShipWeaponController
    {
        [Header("=== Primary Weapon Settings ===")]
        [SerializeField]
        private WeaponMode primaryWeaponMode;
        [SerializeField]
        private WeaponBase[] primaryWeapons;

        [SerializeField]
        private GameObject aimFromPoint;

        [SerializeField]
        private float autoAimAngle = 20;
        [SerializeField]
        private float firingDistance = 400;

        /// <summary>
        /// Last point where the line-of-sight ray struck the target, refreshed by HasLineOfSight
        /// just before each PrimaryFire from Update.
        /// </summary>
        private Vector3 aimingHitPoint;

        private int roundRobinIndex = 0;

        [ContextMenu("Target Player")]
        private void TargetPlayer()
        {
            PlayerShip player = FindObjectOfType<PlayerShip>();

            if (player != null)
            {
                target = player;
                Debug.Log("Targetting player", this);
            }
        }

        private bool HasLineOfSight()
        {
            if (target == null) return false;

            Vector3 targetDirection = target.transform.position - transform.position;

            // Check Line of Sight - Is there a clear shot without hitting friendlies
            if (Physics.Raycast(aimFromPoint.transform.position, targetDirection, out RaycastHit hit, firingDistance))
            {
                // Returns false when the first collider within firingDistance belongs to anything
                // other than the target ship.
                if (hit.collider.gameObject.GetComponentInParent<Ships.Ship>() != target) return false;

                aimingHitPoint = hit.point;
                return true;
            }

            return false;
        }

        private bool IsInfront()
        {
            if (target == null) return false;

            Vector3 targetDirection = target.transform.position - aimFromPoint.transform.position;

            // Vector3.Angle returns 0 to 180 degrees, so with autoAimAngle 20 the target must lie
            // within 20 degrees of aimFromPoint's forward axis.
            float angle = Vector3.Angle(aimFromPoint.transform.forward, targetDirection);

            if (Mathf.Abs(angle) < autoAimAngle && Mathf.Abs(angle) > -(360 - autoAimAngle)) return true;

            return false;
        }

        private void Update()
        {
            if (target == null) return;

            // A dead target is dropped, and firing stops until a new target is assigned.
            if (target.IsAlive() == false)
            {
                target = null;
                return;
            }

            // IsInfront is checked first, so the raycast only runs for targets already inside the
            // cone.
            if (IsInfront() && HasLineOfSight()) PrimaryFire();
        }

        public void PrimaryFire()
        {
            switch (primaryWeaponMode)
            {
                case WeaponMode.All:
                    FireAll();
                    break;

                case WeaponMode.RoundRobin:
                    FireRoundRobin();
                    break;
            }
        }

        public void FireRoundRobin(bool secondary = false)
        {
            // Fire Primaries
            if (!secondary)
            {
                if (primaryWeapons[roundRobinIndex].CanFire()) primaryWeapons[roundRobinIndex].Fire(aimingHitPoint);

                // The index advances whether or not the weapon could fire, so with 3 weapons
                // successive calls try 0, 1, 2, then 0 again.
                roundRobinIndex++;
                if (roundRobinIndex >= primaryWeapons.Length) roundRobinIndex = 0;
            }
        }

        public void FireAll(bool secondary = false)
        {
            // Fire Primaries
            if (!secondary)
            {
                foreach (WeaponBase weapon in primaryWeapons)
                {
                    if (weapon.CanFire()) weapon.Fire(aimingHitPoint);
                }
            }
        }
    }
}
