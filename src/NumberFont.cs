/*
 * Shows an integer using one sprite renderer per decimal digit, and rebuilds the display whenever
 * Number or BaseNumber is set. Each renderer's sprite comes from numberFonts, indexed by that
 * digit's value.
 */
using UnityEngine;

public class NumberFont : MonoBehaviour
{
    [SerializeField] int number;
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
    /// numberSR[0] holds the lowest digit, and higher indices hold higher digits.
    /// </summary>
    public SpriteRenderer[] numberSR;
    /// <summary>
    /// Indexed by digit value, so it needs a sprite for each digit from 0 to 9.
    /// </summary>
    public Sprite[] numberFonts;

    [ContextMenu("UpdateNumber")]
    void UpdateNumber()
    {
        int remaining = number;
        bool nonzeroSeen = false;

        // Only numberSR.Length digits are drawn; any higher digits are not shown.
        for (int i = 0; i < numberSR.Length; i++)
        {
            int digit = Utils.RemoveModRemainder(ref remaining, 10);

            remaining /= 10;

            // Once set, the flag stays set for all higher digits.
            if (digit != 0 && !nonzeroSeen) nonzeroSeen = true;

            // Hides a zero above the highest nonzero digit, or every renderer when number is 0,
            // unless leadingZeros is set.
            if ((nonzeroSeen && !leadingZeros && digit == 0 && remaining == 0) || (number == 0 && !leadingZeros))
                numberSR[i].gameObject.SetActive(false);
            else
            {
                numberSR[i].gameObject.SetActive(true);
                numberSR[i].sprite = numberFonts[digit];
            }
        }
    }
}
