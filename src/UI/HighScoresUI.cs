/*
 * On each enable, rebuilds a ranked list of up to maxScores high scores from GameManager into one
 * text field.
 */
using StellarRaider.Management;
using System.Text;
using TMPro;
using UnityEngine;

namespace StellarRaider.UI {
    public class HighScoresUI : MonoBehaviour {
        [SerializeField]
        int maxScores = 5;
        [SerializeField]
        TMP_Text scoresText;

        private void OnEnable() {
            var scores = GameManager.GetHighScores(maxScores);
            StringBuilder str = new StringBuilder();
            int level = 1;
            for(int i = 0; i < scores.Length; i++) {
                // Zero scores are skipped without using up a rank, so 500, 0, 300 prints ranks 1
                // and 2.
                if (scores[i] != 0) {
                    str.AppendLine($"{level}\t{scores[i]}");
                    level += 1;
                }
            }
            scoresText.text = str.ToString();
        }
    }
}
