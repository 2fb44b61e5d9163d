/*
 * Scales a ship's smoke particle emission with the ship's normalized forward speed, and redoes the
 * work only when that speed changes.
 */
using UnityEngine;

public class ShipSmoke : MonoBehaviour {
    [SerializeField]
    float minEmissionRate = 6f;
    [SerializeField]
    float maxEmissionRate = 150f;
    [SerializeField]
    int maxParticals = 400;

    ParticleSystem ps;
    StellarRaider.Ships.Ship ship;
    private float speed;

    private void Awake() {
        ship = GetComponentInParent<StellarRaider.Ships.Ship>();
        ps = GetComponent<ParticleSystem>();
    }

    private void Update() {
        if (speed != ship.GetNormalizedForwardSpeed() ) {
            speed = ship.GetNormalizedForwardSpeed();
            var emission = ps.emission;
            // The rate is |speed| times the maximum, floored at the minimum: speed -0.5 gives 75,
            // and speed 0.02 gives 3, which is raised to 6.
            emission.rateOverTime = Mathf.Max(minEmissionRate, Mathf.Abs(speed) * maxEmissionRate);
            var main = ps.main;
            if(main.maxParticles != maxParticals) {
                main.maxParticles = maxParticals;
            }
        }
    }
}
