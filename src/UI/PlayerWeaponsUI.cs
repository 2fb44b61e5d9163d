/*
 * Each frame copies every configured weapon's normalized readiness into its paired slider, and
 * skips pairs where either half is unset.
 */
using StellarRaider.Weapons;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace StellarRaider.UI {
    public class PlayerWeaponsUI : MonoBehaviour {
        /// <summary>
        /// Serializable so the weapon and slider pairs can be filled in through the inspector.
        /// </summary>
        [Serializable]
        struct WeaponDetails {
            public WeaponBase weapon;
            public Slider slider;
        }

        [SerializeField]
        private WeaponDetails[] weapons = new WeaponDetails[] { };

        private void Update() {
            foreach(var w in weapons) {
                if (w.weapon == null) continue;
                if (w.slider == null) continue;
                
                w.slider.value = w.weapon.GetNormalizedReady();
            }
        }
    }
}
