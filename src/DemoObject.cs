/*
 * Removes its GameObject on Awake unless MiscSetup.isDemo is true.
 */
using UnityEngine;

public class DemoObject : MonoBehaviour
{
    private void Awake()
    {
        if (!MiscSetup.isDemo) Destroy(gameObject);
    }
}
