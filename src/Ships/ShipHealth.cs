using System;
using StellarRaider.Player;
using StellarRaider.Ships.Stats;
using UnityEngine;
using UnityEngine.Events;

namespace StellarRaider.Ships
{

    /// <summary>
    /// Stats drive max health and the experience reward, so BaseStat must be present.
    /// </summary>
    [RequireComponent(typeof(BaseStat))]
    public class ShipHealth : MonoBehaviour
    {
        [SerializeField] private UnityEvent OnDeath;

        private ScannerSelection ScannerSelection;

        private bool isDead;

        /// <summary>
        /// -1 marks health as not yet set, so Start fills to max only on first setup and keeps any
        /// value set before Start.
        /// </summary>
        public float HealthPoints { get; private set; } = -1f;

        public float MaxHealthPoints { get; private set; }

        public event Action<float, float> HealthChanged;

        private BaseStat baseStat;

        private bool isInvunerable;

        private void Awake()
        {
            baseStat = GetComponent<BaseStat>();
            ScannerSelection = GetComponent<ScannerSelection>();
        }

        private void Start()
        {
            baseStat.LevelChanged += LevelChanged;

            MaxHealthPoints = baseStat.GetStatFor(Stats.Stats.MaxHealth);

            if (HealthPoints < 0)
            {
                HealthPoints = MaxHealthPoints;
                HealthChanged?.Invoke(HealthPoints, MaxHealthPoints);
            }
        }

        private void OnDestroy()
        {
            baseStat.LevelChanged -= LevelChanged;
        }

        /// <summary>
        /// Passive changes, such as the initial level, set the max without touching current HP,
        /// except that a ship still at full health stays full; in-play level ups keep the same
        /// damage taken. Example: 80/100 rising to max 150 becomes 130/150.
        /// </summary>
        private void LevelChanged(int newLevel, bool passive)
        {
            var newMaxAmount = baseStat.GetStatFor(Stats.Stats.MaxHealth);

            if (passive)
            {
                // Start may have filled HP before the initial level was known.
                if (HealthPoints == MaxHealthPoints)
                {
                    HealthPoints = newMaxAmount;
                }
                MaxHealthPoints = newMaxAmount;
            }
            else if (newMaxAmount >= MaxHealthPoints)
            {
                float extra = MaxHealthPoints - HealthPoints;
                MaxHealthPoints = newMaxAmount;
                HealthPoints = MaxHealthPoints - extra;
            }
            else
            {
                Debug.LogError("Maximum health decreased when the level changed during game play, this behaviour is unsupported");
            }

            HealthChanged?.Invoke(HealthPoints, MaxHealthPoints);
        }

        public bool IsDead() => isDead;


        /// <summary>
        /// Reduce a ships health points by the amount 
        /// of damange they've taken.
        /// Will die when HP gets to 0.
        /// Will do nothing if the ship is dead.
        /// </summary>
        /// <param name="damage">Amount of damage the character has taken.</param>
        /// <param name="instigator">The ship that caused the damage.</param>
        public void TakeDamage(float damage, Ship instigator)
        {
            // A null attacker ignores the hit entirely, unlike the GameObject overload, which
            // still applies damage.
            if (instigator == null)
            {
                return;
            }
            TakeDamage(damage, instigator.gameObject);
            // Runs even when the damage was ignored because the ship is dead or invulnerable.
            SetScannerSelection(instigator);
        }

        public void TakeDamage(float damage, GameObject instigator)
        {
            if (isDead)
            {
                return;
            }

            // Invulnerability blocks only positive damage; zero or negative amounts still go
            // through.
            if(isInvunerable && damage > 0)
            {
                return;
            }

            HealthPoints = Mathf.Max(HealthPoints - damage, 0);

            // Clamping to zero above makes this exact check reliable, and the isDead guard means
            // death fires only once.
            if (HealthPoints == 0)
            {
                Die();
                // Experience is awarded after death is marked, so OnDeath listeners run before the
                // attacker levels up.
                AwardExperience(instigator);
            }

            HealthChanged?.Invoke(HealthPoints, MaxHealthPoints);
        }


        private void SetScannerSelection(Ship instigator)
        {
            if (instigator == null)
            {
                return;
            }

            if (ScannerSelection == null)
            {
                return;
            }

            // Keeps the player's existing selection; the attacker is selected only when nothing
            // else is.
            if (ScannerSelection.SelectedShip != null)
            {
                return;
            }

            ScannerSelection.Select(instigator);
        }

        /// <summary>
        /// Restore a ships health points by the amount
        /// of damage they've taken.
        /// </summary>
        /// <param name="repairAmmount">The amount of damage recovered.</param>
        public void Repair(float repairAmmount)
        {
            //are we at full health points ? If so then we have nothing to do so early out
            if (HealthPoints == MaxHealthPoints)
            {
                return;
            }

            HealthPoints = Mathf.Min(HealthPoints + repairAmmount, MaxHealthPoints);

            //Trigger the Health Changed event, so that any listening objects can react to our health.
            HealthChanged?.Invoke(HealthPoints, MaxHealthPoints);

        }

        private void Die()
        {
            
            //Early out if we are already dead
            if (isDead) { return; }

            // Set before invoking OnDeath, so a listener calling TakeDamage during OnDeath is
            // ignored.
            isDead = true;

            OnDeath?.Invoke();

        }

        private void AwardExperience(GameObject instigator)
        {
            //Early out
            if(instigator == null) {return;}

            //Try to get experiance component.
            //If it doesn't have one then it can't be awarded any xp.
            if(instigator.TryGetComponent<Experiance>(out Experiance experiance))
            {
                // The reward is the victim's stat, so killing higher-level ships can give more
                // experience.
                var reward = GetComponent<BaseStat>().GetStatFor(Stats.Stats.ExperianceReward);
                experiance.GiveExperience(reward);
            }

        }

        internal void SetInvunerable(bool invulnerable)
        {
            isInvunerable = invulnerable;        
        }
    }
}
