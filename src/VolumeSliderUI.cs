/*
 * A ten-step volume control. Setting Level clamps it to 0..10, activates that many fill objects
 * and reports the new value through OnLevelChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VolumeSliderUI : MonoBehaviour
{
	private int level;

	public event System.Action<int> OnLevelChanged = (a) => { };
	public GameObject[] fills;
    public int Level { get => level;
        set
        {
            // Clamps, so 12 becomes 10 and -1 becomes 0; the event still fires when the value did
            // not change, as with IncrementLevel at 10.
            level = System.Math.Min(System.Math.Max(value, 0), 10);
            UpdateFill();
            OnLevelChanged(level);
        }
    }

    public void UpdateFill()
    {
        for (int i = 0; i < level; i++)
        {
            fills[i].SetActive(true);
        }
        for (int i = level; i < fills.Length; i++)
        {
            fills[i].SetActive(false);
        }
    }

  public void IncrementLevel()
    {
        Level++;
    }

  public void DecrementLevel()
    {
        Level--;
    }
}
