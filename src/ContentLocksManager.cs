/*
 * Builds a lookup from ContentLockID to ContentLock once, in Awake. Resources.FindObjectsOfTypeAll
 * also returns objects that are inactive.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows every ContentLock of the scene by its id, inactive ones included.
/// </summary>
public class ContentLocksManager : MonoBehaviour
{
    private static ContentLocksManager _instance;

    public static ContentLocksManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ContentLocksManager>();
            }

            return _instance;
        }
    }

    public Dictionary<ContentLockID, ContentLock> contentLocks = new Dictionary<ContentLockID, ContentLock>();

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
        else
            return;

        foreach (ContentLock contentLock in Resources.FindObjectsOfTypeAll<ContentLock>())
        {
            // The indexer overwrites, so with two locks sharing an id the one found last is kept.
            contentLocks[contentLock.contentLockID] = contentLock;
        }
    }
}
