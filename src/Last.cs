/*
 * Raises the shared OnLastStart event from this component's Start callback.
 */
using UnityEngine;

public class Last : MonoBehaviour
{
    void Start()
    {
        CommonReferences.instance.OnLastStart.Invoke();
    }
}
