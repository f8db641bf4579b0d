/*
 * Activates a target object a set number of seconds after Start, using a method looked up by name.
 */
using UnityEngine;

public class EnableTimer : MonoBehaviour
{
    public float time;
    public GameObject goToEnable;

    void Start()
    {
        Invoke("EnableGameObject", time);
    }

    void EnableGameObject()
    {
        goToEnable.SetActive(true);
    }
}
