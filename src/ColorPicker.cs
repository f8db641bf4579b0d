using UnityEngine;

/// <summary>
/// Window that picks a colour for one ColorButton. Its swatches are ColorButtons that do not open
/// the picker: clicking one puts its colour on colorIndicator, and the indicator's colour goes to
/// the button being edited.
/// </summary>
public class ColorPicker : UIWindow
{
    private static ColorPicker _instance;

    public static ColorPicker instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ColorPicker>();
            }

            return _instance;
        }
    }

    public ColorButton colorIndicator;
    [SerializeField] private ColorButton[] swatches;

    private ColorButton colorButton;

    /// <summary>
    /// Setting a button shows its colour and its example colours on the swatches and opens the
    /// picker. The indicator is set before the button is stored, so the button keeps its colour.
    /// </summary>
    public ColorButton ColorButton
    {
        get => colorButton;
        set
        {
            colorButton = null;
            colorIndicator.Color = value.Color;
            for (int i = 0; i < swatches.Length; i++)
            {
                bool used = i < value.exampleColors.Length;
                swatches[i].gameObject.SetActive(used);
                if (used) swatches[i].Color = value.exampleColors[i];
            }

            colorButton = value;
            Open = true;
        }
    }

    protected override void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        colorIndicator.OnColorChanged += () =>
        {
            if (colorButton != null) colorButton.Color = colorIndicator.Color;
        };
        base.Awake();
    }
}
