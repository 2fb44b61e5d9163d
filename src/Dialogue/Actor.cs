using UnityEngine;

namespace StellarRaider.Dialogue
{
    /// <summary>
    /// A speaking voice; actorVoice ends the audio key of every line it speaks.
    /// </summary>
    [CreateAssetMenu(fileName = "Actor", menuName = "ScriptableObjects/Create Actor")]
    public class Actor : ScriptableObject
    {
        public string actorVoice;
    }
}
