/*
 * Base for weapons, where subclasses supply firing and readiness. Start computes WeaponDamage
 * once, as the owning ship's WeaponDamageMultiplyer stat times baseWeaponDamage. playAudioEvent
 * plays the firing sound at the weapon's position.
 */
using FMODUnity;
using StellarRaider.Ships.Stats;
using UnityEngine;

using FMOD.Studio;


namespace StellarRaider.Weapons

{
    public abstract class WeaponBase : MonoBehaviour
    {
        [SerializeField] private float baseWeaponDamage = 1f;

        [SerializeField] private EventReference firingAudioEvent = default;
        [SerializeField] private EventReference hitAudioEvent = default;


        public EventReference WeaponHit => hitAudioEvent;

        public float WeaponDamage { get; protected set; }

        public abstract float GetNormalizedReady();

        public abstract bool CanFire();

        public abstract void Fire();

        public abstract void Fire(Vector3 targetWorldPosition);

        protected virtual void calculateWeaponDamage()
        {
            
            BaseStat baseStat =  GetComponentInParent<BaseStat>();
            

            // Computed once in Start, so WeaponDamage reads 0 until then and later level changes
            // don't update it. Example: a multiplier of 1.2 with a base of 1 gives 1.2.
            WeaponDamage = baseStat.GetStatFor(Stats.WeaponDamageMultiplyer) * baseWeaponDamage;


        }
        protected virtual void Start()
        {
            calculateWeaponDamage();
        }

        protected virtual void playAudioEvent()
        {

            // An unassigned event reference plays nothing.
            if(firingAudioEvent.Equals(default(EventReference)))
            {
                return;
            }

            EventInstance instance = RuntimeManager.CreateInstance(firingAudioEvent);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));
            instance.start();
            instance.release();
        }
    }
}
