/*
 * Deactivates its own GameObject when it first starts running.
 */
using UnityEngine;

public class DisableOnPlay : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(false);
    }
}
