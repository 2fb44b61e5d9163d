using System;
using UnityEngine;

namespace StellarRaider.Dialogue
{
    /// <summary>
    /// Captains' lines for each dialogue moment, the counterpart of <see cref="PlayerDialogueAsset"/>.
    /// </summary>
    [CreateAssetMenu(fileName = "Dialogue", menuName = "ScriptableObjects/Create Dialogue Asset")]
    public class DialogueAsset : ScriptableObject
    {
        [SerializeField] public DialogueMomentLines[] Moments;

        [Serializable]
        public class DialogueMomentLines
        {
            public DialogueMoment moment;
            public PlayerDialogueAsset.DialogueLine[] lines = new PlayerDialogueAsset.DialogueLine[0];
        }

        /// <summary>
        /// A random line of the first entry for the moment, with its index; null when no entry
        /// matches or the entry has no lines.
        /// </summary>
        internal Tuple<string, int> GetLineForMoment(DialogueMoment moment)
        {
            foreach (var entry in Moments)
            {
                if (entry.moment != moment) continue;

                if (entry.lines.Length == 0) return null;

                var index = UnityEngine.Random.Range(0, entry.lines.Length);
                return Tuple.Create(entry.lines[index].Line, index);
            }

            return null;
        }
    }
}
