using UnityEngine;

public class NumberFont : MonoBehaviour
{
    [SerializeField] int number;
    /// <summary>
    /// Setting Number or BaseNumber redraws the digits immediately.
    /// </summary>
    public int Number
    {
        get { return number; }
        set
        {
            number = value;
            UpdateNumber();
        }
    }

    [SerializeField] int baseNumber;
    public int BaseNumber
    {
        get { return baseNumber; }
        set
        {
            baseNumber = value;
            UpdateNumber();
        }
    }

    public bool leadingZeros;

    /// <summary>
    /// One renderer per digit place, walked from index 0 upward.
    /// </summary>
    public SpriteRenderer[] numberSR;
    public Sprite[] numberFonts;

    [ContextMenu("UpdateNumber")]
    void UpdateNumber()
    {
        int tempNum = number;
        bool numSet = false;

        for (int i = 0; i < numberSR.Length; i++)
        {
            int numberTrim = Utils.RemoveModRemainder(ref tempNum, 10);

            tempNum /= 10;

            if (numberTrim != 0 && !numSet) numSet = true;

            // Hides a zero above the highest nonzero digit, or every renderer when number is 0,
            // unless leadingZeros is set.
            if ((numSet && !leadingZeros && numberTrim == 0 && tempNum == 0) || (number == 0 && !leadingZeros))
                numberSR[i].gameObject.SetActive(false);
            else
            {
                numberSR[i].gameObject.SetActive(true);
                numberSR[i].sprite = numberFonts[numberTrim];
            }
        }
    }
}
