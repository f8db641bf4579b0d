/*
 * Holds serialized references that link two TextMeshPro labels to an input action, with no
 * behaviour of its own.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.InputSystem.Utilities;

public class KeybindElementUI : MonoBehaviour
{
    public TextMeshPro keyNameText;
    public TextMeshPro keyBindText;

    public InputActionReference actionReference;
}
