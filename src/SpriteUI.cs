using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps track of the open windows, allows one solo window at a time and shows error texts.
/// </summary>
public class SpriteUI : MonoBehaviour
{
    private static SpriteUI _instance;

    public static SpriteUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SpriteUI>();
            }

            return _instance;
        }
    }

    public LinkedList<UIWindow> currentOpenWindows = new LinkedList<UIWindow>();
    public YesNoDialogueUI yesNoDialogue;

    [SerializeField] private ErrorText errorTextPrefab;
    [SerializeField] private float errorTextTime = 2f;
    private ErrorText currentErrorText;

    private UISoloWindow currentSoloWindow;

    /// <summary>
    /// Setting a new solo window closes the one open before. Its CloseUI sets this to null, so the
    /// new window is stored after that.
    /// </summary>
    public UISoloWindow CurrentSoloWindow
    {
        get => currentSoloWindow;
        set
        {
            if (value != null && currentSoloWindow != null && currentSoloWindow != value)
            {
                currentSoloWindow.Open = false;
            }

            currentSoloWindow = value;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    /// <summary>
    /// Shows the text at the mouse, replacing an error text still on screen; it goes away after
    /// errorTextTime real seconds, so a paused game still clears it.
    /// </summary>
    public void ShowErrorText(string text)
    {
        if (currentErrorText != null)
        {
            currentErrorText.Destroy();
        }

        currentErrorText = Instantiate(errorTextPrefab, CommonReferences.instance.mouseWorldPosition, Quaternion.identity, transform);
        currentErrorText.textBox.text = text;
        currentErrorText.backgroundTextBox.text = text;
        StartCoroutine(RemoveErrorText(currentErrorText));
    }

    IEnumerator RemoveErrorText(ErrorText errorText)
    {
        yield return new WaitForSecondsRealtime(errorTextTime);
        if (errorText != null)
        {
            errorText.Destroy();
        }
    }
}
