using FMOD.Studio;
using FMODUnity;
using StellarRaider.Ships;
using UnityEngine;

namespace StellarRaider.Weapons

{
    public class Projectile : MonoBehaviour
    {
        private WeaponBase weapon;
        private Ship ship;


        private void Awake()
        {
               
            //Find the weapon that created the projectile.
            //We are going to use it for the damage info.
            weapon = GetComponentInParent<WeaponBase>();

            //Find the ship that created the projectile
            //We are going to use it for the instigator info.
            ship = GetComponentInParent<Ship>();
        }


        /// <summary>
        /// Unity calls this only when the particle system sends collision messages, once per
        /// colliding GameObject; the hit ship is found by searching up from the collider's object.
        /// </summary>
        private void OnParticleCollision(GameObject other)
        {
            //Shipwas hit.
            ShipHealth shiphealth = other.GetComponentInParent<ShipHealth>();

            //Another class has taken care of this.
            if(shiphealth == null)
            {
                return;
            }

            //We don;t want self harm.
            if(ship.gameObject == shiphealth.gameObject)
            {
                return;
            }

            //Get the weapon damage.
            //And tell the ship health component to process the incoming damage,
            shiphealth.TakeDamage(weapon.WeaponDamage, ship);

            //Get the weapon hit sound
            //And play the sound wherever the weapon hit occured.
            EventReference eventReference = weapon.WeaponHit;

            // The sound plays at the hit object's transform origin, not at the particle's exact
            // contact point.
            playAudioEvent(eventReference, other.transform.position);

        }

        protected virtual void playAudioEvent(EventReference weaponHitEvent, Vector3 point)
        {
            // An unassigned reference compares equal to default, so weapons with no hit sound stay
            // silent instead of creating an invalid instance.
            if (weaponHitEvent.Equals(default(EventReference)))
            {
                return;
            }

            EventInstance instance = RuntimeManager.CreateInstance(weaponHitEvent);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(point));
            instance.start();
            // Releasing right after start lets the one-shot finish playing and then be freed by
            // FMOD, so no handle needs to be kept.
            instance.release();
        }
    }
}
