// Stand-in for TextMeshPro's text components (TMPro): TMP_Text holds the text and colour the host's screen prints.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    // As in TextMeshPro, a text is a uGUI Graphic, so its colour is the Graphic's.
    public class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";

        public string text { get => m_text; set => m_text = value; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
