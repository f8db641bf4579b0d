using UnityEngine;

/// <summary>
/// Both callbacks have empty bodies, so the component adds no behaviour.
/// </summary>
public class NewBehaviourScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
