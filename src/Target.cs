using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ship's target indicator on the HUD. The scanner selection overrides its colour, and clearing
/// the override restores the colour it started with.
/// </summary>
public class Target : MonoBehaviour
{
    [SerializeField]
    private Image indicator;

    private Color normalColor;

    private void Awake()
    {
        normalColor = indicator.color;
    }

    public void SetOverrideColor(Color color)
    {
        indicator.color = color;
    }

    public void ClearOverrideColor()
    {
        indicator.color = normalColor;
    }
}
