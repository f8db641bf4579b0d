/*
 * On each left mouse release, checks whether the pointer is over a link in this object's
 * TextMeshPro text, as seen from the main camera, and opens that link's ID as a URL.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class OpenHyperlinks : MonoBehaviour
{
    TextMeshPro textMeshPro;

    void Awake()
    {
        textMeshPro = GetComponent<TextMeshPro>();
    }

    void Update()
    {
        // Clicks are checked by polling in Update, not through UI event callbacks.
        if (Mouse.current.leftButton.wasReleasedThisFrame) OnPointerClick();
    }

    public void OnPointerClick()
    {
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(textMeshPro, Mouse.current.position.ReadValue(), CommonReferences.instance.mainCamera);

        // FindIntersectingLink returns -1 when no link is under the pointer.
        if (linkIndex != -1)
        {
            TMP_LinkInfo linkInfo = textMeshPro.textInfo.linkInfo[linkIndex];
            Application.OpenURL(linkInfo.GetLinkID());
        }
    }
}
