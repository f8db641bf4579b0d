/*
 * Shows one string either through a single TextMeshPro outline or through two stacked TextMesh
 * copies, depending on LocalisationSystem's useTMProOutline flag. Awake enables only the matching
 * objects, and SetText writes only to that set while always storing the string.
 */
using UnityEngine;

public class OutlinedText : MonoBehaviour
{
    [SerializeField] private TextMesh outlineText;
    [SerializeField] private TextMesh backgroundText;
    [SerializeField] private TMPro.TextMeshPro tmProText;
    [SerializeField] private string text;

    public string Text { get { return text; } set { SetText(value); } }

    private Color fillColor;
    /// <summary>
    /// Only backgroundText takes the fill colour; outlineText and tmProText keep their own colours.
    /// </summary>
    public Color FillColor { get { return fillColor; } set { fillColor = value; backgroundText.color = fillColor; } }

    private void Awake()
    {
        outlineText.gameObject.SetActive(!LocalisationSystem.instance.useTMProOutline);
        backgroundText.gameObject.SetActive(!LocalisationSystem.instance.useTMProOutline);
        tmProText.gameObject.SetActive(LocalisationSystem.instance.useTMProOutline);
    }

    /// <summary>
    /// The inspector copy of text is pushed into the meshes whenever it is edited, which is why
    /// SetText checks for a missing LocalisationSystem instance.
    /// </summary>
    private void OnValidate()
    {
        SetText(text);
    }

    private void SetText(string newText)
    {
        // Without a LocalisationSystem instance, the string goes to the two TextMesh copies.
        if (LocalisationSystem.instance != null && LocalisationSystem.instance.useTMProOutline)
        {
            tmProText.text = newText;
        }
        else
        {
            outlineText.text = newText;
            backgroundText.text = newText;
        }
        text = newText;
    }
}
