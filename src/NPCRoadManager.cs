using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sends people along the road past the tavern: every few seconds one comes from a random spawner
/// on either side. Whether they come in is up to CustomerSpawningState.
/// </summary>
public class NPCRoadManager : MonoBehaviour
{
    private static NPCRoadManager _instance;

    public NPCSpawner[] spawnersLeft;
    public NPCSpawner[] spawnersRight;

    public List<Customer> customersWaitingSeat = new List<Customer>();

    [SerializeField] float minSpawnDelay = 4f;
    [SerializeField] float maxSpawnDelay = 10f;

    float nextSpawnTime;

    public static NPCRoadManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<NPCRoadManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void Update()
    {
        if (Time.time >= nextSpawnTime)
        {
            nextSpawnTime = Time.time + Random.Range(minSpawnDelay, maxSpawnDelay);
            GetRandomSpawner().SpawnNPC();
        }
    }

    public NPCSpawner GetRandomSpawner()
    {
        NPCSpawner[] spawners = spawnersLeft.Concat(spawnersRight).ToArray();
        return spawners[Random.Range(0, spawners.Length)];
    }
}
