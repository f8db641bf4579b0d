/*
 * Forwards an experience fraction to the serialized progress bar for display.
 */
using UnityEngine;

public class SkillProgressUI : MonoBehaviour {

    [SerializeField] private ProgressBar expBar;

    public void SetExpBar(float progress)
    {
        expBar.Progress = progress;
    }

}
