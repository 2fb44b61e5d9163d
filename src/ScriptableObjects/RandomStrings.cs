using UnityEngine;

namespace StellarRaider.ScriptableObjects
{
    /// <summary>
    /// A list of strings to draw from, such as ship names.
    /// </summary>
    [CreateAssetMenu(fileName = "Random Strings", menuName = "ScriptableObjects/Create Random Strings")]
    public class RandomStrings : ScriptableObject
    {
        public string[] strings = new string[0];
    }
}
