// Stand-in for uGUI's Graphic and Image (UnityEngine.UI): a coloured UI element whose colour the host's screen reads.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public class Image : Graphic
    {
    }
}
