/*
 * When enabled, looks up localised text for a serialized ID and applies it to a TextMeshPro or a
 * TextMesh on the same object, together with the current language's font.
 */
using UnityEngine;
using TMPro;
using System;

public class LocaliseText : MonoBehaviour
{
    [SerializeField]
    private string textID;

    private void UpdateText()
    {
        if (string.IsNullOrEmpty(textID))
        {
            Debug.Log("No text ID!");
            return;
        }

        // One reserved ID leaves the component untouched, and the "font" ID only swaps the font
        // and keeps the existing text.
        if (textID == noTextString)
            return;

        bool onlyFont = textID.Equals(fontOnlyString);

        string textString = null;

        if (!onlyFont)
        {
            textString = LocalisationSystem.instance.GetString(textID);

            // A missing translation returns early, so neither the font nor the text is changed.
            if (string.IsNullOrEmpty(textString))
                return;
        }

        TextMeshPro textMesh = GetComponent<TextMeshPro>();

        if (textMesh != null)
        {
            textMesh.font = LocalisationSystem.CurrentLanguage.textMeshProFont;

            if (!onlyFont)
                textMesh.text = textString;

            return;
        }

        // This runs only when there is no TextMeshPro, and it uses the language's separate
        // TextMesh font.
        TextMesh plainTextMesh = GetComponent<TextMesh>();

        if (plainTextMesh != null)
        {
            plainTextMesh.font = LocalisationSystem.CurrentLanguage.textMeshFont;

            if (!onlyFont)
                plainTextMesh.text = textString;

            return;
        }
    }

    private static string noTextString = "asdf";
    private static string fontOnlyString = "font";

    private Type[] textTypes = { typeof(TextMeshPro), typeof(TextMesh) };

    private void OnEnable() { UpdateText(); }
}
