/*
 * Tracks whether content with contentLockID is unlocked. LoadUnlocked only sets the flag, while
 * Unlock first broadcasts the ID through CommonReferences.
 */
using UnityEngine;

public class ContentLock : MonoBehaviour {
    public bool unlocked {
        get; private set;
    }
    public ContentLockID contentLockID;

    public virtual void LoadUnlocked() {
        unlocked = true;
    }

    public virtual void Unlock() {
        CommonReferences.instance.OnUnlocked.Invoke(contentLockID);
        unlocked = true;
    }
}
