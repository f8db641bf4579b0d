/*
 * Lets the player rebind one binding of an input action interactively, and shows the new key name
 * in a text mesh.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.InputSystem.Utilities;

public class Keybinds : MonoBehaviour
{
    public TextMesh keyText;
    public InputActionReference action;
    public int bindingIndex;

    /// <summary>
    /// Shows a localised prompt, then listens for input on the binding at bindingIndex and ignores
    /// mouse controls; after a match, it waits 0.1 seconds for a better candidate before
    /// completing.
    /// </summary>
    public void Rebind()
    {
        keyText.text = LocalisationSystem.instance.GetString("Press any key");

        // Start interactive rebind
        action.action.PerformInteractiveRebinding()
            .WithTargetBinding(bindingIndex)
            .WithControlsExcluding("Mouse")
            .OnMatchWaitForAnother(0.1f)
            .OnComplete(operation => OnRebind(operation))
            .Start();
    }

    /// <summary>
    /// Runs when the rebind completes, so the label shows the newly bound key.
    /// </summary>
    private void OnRebind(InputActionRebindingExtensions.RebindingOperation operation)
    {
        // Refresh UI
        keyText.text = action.action.GetBindingDisplayString(bindingIndex);

        operation.Dispose();    // Release rebinding operation
    }
}
