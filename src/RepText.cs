/*
 * Floating reputation-change label that removes itself 5 seconds after it is created.
 */
using UnityEngine;

public class RepText : MonoBehaviour
{
    [SerializeField]
    private OutlinedText repText;

    private void Awake()
    {
        Invoke(nameof(DestroyAfter), 5);
    }

    private int repChange;
    public int RepChange
    {
        get => repChange;
        set {
            repChange = value;
            repText.Text = "";
            // Zero counts as a loss and shows red. A gain of 40 shows a green "+40", and -100
            // shows "-100".
            if (repChange <= 0)
            {
                repText.FillColor = Color.red;
            }
            else
            {
                repText.Text += "+";
                repText.FillColor = Color.green;
            }
            repText.Text += repChange;
        }
    }
    
    void DestroyAfter()
    {
        Destroy(gameObject);
    }
}
