/*
 * Heals the ship over time once it has gone repairDelay seconds without damage. HealthChanged
 * tracks the last seen health and stamps lastDamaged only when health drops. Update then calls
 * ShipHealth.Repair at repairRate per second while health is below max, and sets IsRepairing each
 * frame.
 */
using StellarRaider.Ships.Stats;
using UnityEngine;

namespace StellarRaider.Ships
{
    [RequireComponent(typeof(BaseStat))]
    public class Repair : MonoBehaviour
    {
        public bool IsRepairing { get; private set; }

        private ShipHealth shipHealth;
        private BaseStat stat;

        private float repairRate;
        private float repairDelay;

        private float lastDamaged;

        private float currentHealth;

        private float maxHealth;

        private void Awake()
        {
            shipHealth = GetComponent<ShipHealth>();
            stat = GetComponent<BaseStat>();
        }

        private void Start()
        {
            repairRate = stat.GetStatFor(Stats.Stats.RepairRate);
            repairDelay = stat.GetStatFor(Stats.Stats.RepairDelay);
        }

        private void OnEnable() 
        {
            shipHealth.HealthChanged += HealthChanged;
        }

        private void OnDisable() 
        {
            shipHealth.HealthChanged -= HealthChanged;
        }

        private void HealthChanged(float healthPoints, float maxHealth)
        {
            this.maxHealth = maxHealth;

            //ignore it.
            if(currentHealth == healthPoints)
            {
                return;
            }

            //we are either healing or we are reseting our health.
            if(currentHealth < healthPoints)
            {
                currentHealth = healthPoints;
                return;
            }

            //we have been damaged
            lastDamaged = Time.time;
            currentHealth = healthPoints;
        }

        private void Update()
        {
            if(shipHealth.IsDead())
            {
                return;
            }

            // maxHealth stays 0 until the first HealthChanged arrives, so nothing repairs before
            // then. Example: rate 5, delay 3, last hit at 10 s gives healing after 13 s at 5 HP
            // per second.
            if(currentHealth < maxHealth && Time.time > lastDamaged + repairDelay)
            {
                //Do the repair.
                IsRepairing = true;
                shipHealth.Repair(repairRate * Time.deltaTime);
            }
            else
            {
                IsRepairing = false;
            }

        }
    }
}
