using FMODUnity;
using UnityEngine;

namespace StellarRaider.Management
{
    /// <summary>
    /// Holds the game music's emitter; cues are parameters of the music event.
    /// </summary>
    public class MusicController : MonoBehaviour
    {
        [SerializeField]
        private StudioEventEmitter music;

        public void LevelUp()
        {
            music.SetParameter("LevelUp", 1);
        }
    }
}
