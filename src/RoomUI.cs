using UnityEngine;

/// <summary>
/// Holds no fields or logic; Start and Update both do nothing.
/// </summary>
public class RoomUI : MonoBehaviour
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
