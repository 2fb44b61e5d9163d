/*
 * A weapon that fires by playing a laser particle system, with a cooldown of fireDelay seconds
 * between shots. Awake looks up the particle system and its renderer, and destroys this component
 * if either is missing. Readiness is tracked by canFire, which fire() clears and only CanFire()
 * sets again once the delay has passed, so callers must check CanFire() before each Fire().
 */
using UnityEngine;

namespace StellarRaider.Weapons {
    public class LaserCannonWeapon : WeaponBase {
        [SerializeField]
        [Min(0.1f)]
        private float fireDelay = 1f;
        [SerializeField]
        private GameObject laserParticalsObject;

        private ParticleSystem laserParticals;
        private ParticleSystemRenderer laserRenderer;

        bool canFire = true;

        private float lastFiredTime;

        private void Awake() {
            if (laserParticalsObject == null) {
                Debug.LogError("Could not find a laser object.", this);
                // Stops here because the lookups below need the object.
                Destroy(this);
                return;
            }

            laserParticals = laserParticalsObject.GetComponent<ParticleSystem>();
            laserRenderer = laserParticalsObject.GetComponent<ParticleSystemRenderer>();
            
            if (laserParticals == null) {
                Debug.LogError("Could not find partical system for laser.", this);
                Destroy(this);
            }
            if(laserRenderer == null) {
                Debug.LogError("Could not find renderer for laser.", this);
                Destroy(this);
            }
        }


        public override bool CanFire() {
            if (Time.time > lastFiredTime + fireDelay) {
                canFire = true;
            }

            return canFire;
        }

        public override void Fire() {
            if (canFire) {
                // Aims along the parent's facing before firing.
                transform.rotation = transform.parent.rotation;
                fire();
            }
        }

        public override void Fire(Vector3 targetWorldPosition) {
            if (canFire) {
                transform.LookAt(targetWorldPosition);
                fire();
            }
        }
        private void fire() {
            lastFiredTime = Time.time;
            laserParticals.Play();
            playAudioEvent();
            canFire = false;
        }

        public void SetMaterial(Material material) {
            laserRenderer.material = material;
        }

        public override float GetNormalizedReady() {
            if (Time.time > lastFiredTime + fireDelay) {
                return 1f;
            }
            // The fraction of the cooldown that has elapsed: with fireDelay 1, 0.25 s after a shot
            // returns 0.25. Once the delay has passed it returns 1.
            return (Time.time - lastFiredTime) / fireDelay;
        }
    }
}
