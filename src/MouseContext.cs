using TMPro;
using UnityEngine;

/// <summary>
/// Left and right mouse hints beside the cursor. Hovered objects set the texts every frame in
/// their OnHover; a hint not set again in a frame is hidden at that frame's end.
/// </summary>
public class MouseContext : MonoBehaviour
{
    private static MouseContext _instance;

    public static MouseContext instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MouseContext>();
            }

            return _instance;
        }
    }

    [SerializeField] private GameObject leftHint;
    [SerializeField] private TextMeshPro leftText;
    [SerializeField] private GameObject rightHint;
    [SerializeField] private TextMeshPro rightText;

    public string LeftMouseText { get; set; }
    public string RightMouseText { get; set; }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        leftHint.SetActive(false);
        rightHint.SetActive(false);
    }

    void LateUpdate()
    {
        transform.position = CommonReferences.instance.mouseWorldPosition;

        ShowHint(leftHint, leftText, LeftMouseText);
        ShowHint(rightHint, rightText, RightMouseText);

        LeftMouseText = null;
        RightMouseText = null;
    }

    /// <summary>
    /// Only a change is written, so an unchanged hint does not touch the text.
    /// </summary>
    void ShowHint(GameObject hint, TextMeshPro text, string value)
    {
        bool show = !string.IsNullOrEmpty(value);
        if (hint.activeSelf != show) hint.SetActive(show);
        if (show && text.text != value) text.text = value;
    }
}
