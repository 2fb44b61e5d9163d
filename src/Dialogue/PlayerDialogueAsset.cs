/*
 * Holds the player's bark lines grouped by moment and picks one at random for a given moment.
 */
using System;
using UnityEngine;

namespace StellarRaider.Dialogue
{
    [CreateAssetMenu(fileName = "Player Dialogue", menuName = "ScriptableObjects/Create Player Dialogue Asset")]
    public class PlayerDialogueAsset : ScriptableObject
    {
        [SerializeField] public Actor[] actors;
        [SerializeField] public PlayerDialogueMomentLines[] Barks;

        [Serializable]
        public class PlayerDialogueMomentLines
        {
            public PlayerBarkMoment moment;
            public DialogueLine[] lines = new DialogueLine[0];
        } 
        
        [Serializable]
        public class DialogueLine
        {
            public string Line;
            public string PollyOverride;
        }

        /// <summary>
        /// The first entry whose moment matches is used, and no match or an empty line list gives
        /// null. With several lines the index is chosen uniformly, so 3 lines give 0, 1 or 2. The
        /// index is returned along with the text because the dialogue manager builds the sound key
        /// from it.
        /// </summary>
        internal Tuple<string, int> GetLineForMoment(PlayerBarkMoment moment)
        {
            foreach (var bark in Barks)
            {
                if (bark.moment == moment)
                {
                    if (bark.lines.Length == 0)
                    {
                      return null;
                    }

                    if (bark.lines.Length == 1)
                    {
                        return Tuple.Create(bark.lines[0].Line, 0);
                    }

                    var index = UnityEngine.Random.Range(0, bark.lines.Length);
                    return Tuple.Create(bark.lines[index].Line, index);
                }
            }

            return null;
        }
    }
}
