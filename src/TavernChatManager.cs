/*
 * Holds a maximum chat count and the next chat time as private fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TavernChatManager : MonoBehaviour
{
    private float maxChatNumber;

    private float nextChatTime;
}
