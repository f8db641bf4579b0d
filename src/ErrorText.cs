/*
 * Holds two text references and removes its own game object on request.
 */
using TMPro;
using UnityEngine;

public class ErrorText : MonoBehaviour
{
    public TextMeshPro textBox;
    public TextMeshPro backgroundTextBox;

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
