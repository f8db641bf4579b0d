/*
 * Creates an NPC from the shared prefab at this spawner, gives it a random appearance and stores
 * this spawner's left flag on it.
 */
using UnityEngine;

public class NPCSpawner : MonoBehaviour
{
    public Transform target;
    public bool left;

    [ContextMenu("Spawn NPC")]
    public void SpawnNPC()
    {
        GameObject npcObj = Instantiate(CommonReferences.instance.nPCPrefab, transform.position, Quaternion.identity);
        npcObj.GetComponent<CharacterCreator>().RandomCharacter();
        npcObj.GetComponent<NPC>().spawnedLeft = left;
    }
}
