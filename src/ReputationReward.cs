/*
 * Describes the reward unlocked at a reputation number and produces its localised title and
 * description text.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[CreateAssetMenu(menuName = "Game/Reputation Reward")]
public class ReputationReward : ScriptableObject
{
    public int repNumber;
    [SerializeField] string title;
    [SerializeField] string description;
    [SerializeField] InputActionReference inputAction;

    public string GetTitle()
    {
        // A set title is itself used as the localisation key. Otherwise the generic "Reputation
        // Reward {0}" entry is localised and formatted, so repNumber 3 fills {0} with 3.
        if (!string.IsNullOrEmpty(title))
        {
            return LocalisationSystem.instance.GetString(title);
        }
        else
        {
            return string.Format(LocalisationSystem.instance.GetString("Reputation Reward {0}"), repNumber);
        }
    }

    public string GetDescription()
    {
        // The localised description is a format string whose {0} becomes the bound input's display
        // text, or an empty string when no action is set.
        return string.Format(LocalisationSystem.instance.GetString(description),
            inputAction == null ? "" : Utils.GetDisplayString(inputAction, true));
    }
}
