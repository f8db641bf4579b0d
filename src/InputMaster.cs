/*
 * Wraps an Input System action asset built from inline JSON that defines no action maps and no
 * control schemes. Enumeration, lookup, binding mask, device restriction, enabling and disabling
 * are all forwarded straight to that asset. Dispose destroys the asset, so the wrapper should not
 * be used afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

public class @InputMaster : IInputActionCollection, IDisposable
{
    /// <summary>
    /// Provides access to the underlying asset.
    /// </summary>
    public InputActionAsset asset { get; }
    public @InputMaster()
    {
        // With no maps defined, enumeration yields no actions, Contains finds none, and Enable or
        // Disable have nothing to switch.
        asset = InputActionAsset.FromJson(@"{
    ""name"": ""InputMaster"",
    ""maps"": [],
    ""controlSchemes"": []
}");
    }

    public void Dispose()
    {
        // Object.Destroy takes effect at the end of the current frame, and the asset property
        // keeps pointing at the destroyed object.
        UnityEngine.Object.Destroy(asset);
    }

    /// <summary>
    /// Returns true if the given action is contained in the referenced asset and false otherwise.
    /// </summary>
    /// <param name="action">Input action.</param>
    public bool Contains(InputAction action)
    {
        return asset.Contains(action);
    }

    public IEnumerator<InputAction> GetEnumerator()
    {
        return asset.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Returns binding mask.
    /// </summary>
    public InputBinding? bindingMask
    {
        get => asset.bindingMask;
        set => asset.bindingMask = value;
    }

    /// <summary>
    /// Returns the devices the asset is restricted to.
    /// </summary>
    public ReadOnlyArray<InputDevice>? devices
    {
        get => asset.devices;
        set => asset.devices = value;
    }

    /// <summary>
    /// Returns all control schemes contained in the asset that this set is referencing.
    /// </summary>
    public ReadOnlyArray<InputControlScheme> controlSchemes => asset.controlSchemes;


    /// <summary>
    /// Enables all actions in this action set.
    /// </summary>
    public void Enable()
    {
        asset.Enable();
    }

    /// <summary>
    /// Disables all actions in this action set.
    /// </summary>
    public void Disable()
    {
        asset.Disable();
    }
}
