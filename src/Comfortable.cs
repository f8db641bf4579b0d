/*
 * Copies the item's comfort value from the sibling ItemSetup on Awake.
 */
using UnityEngine;

public class Comfortable : MonoBehaviour {
    public float comfortLevel;

    private void Awake() {
        comfortLevel = GetComponent<ItemSetup>().item.comfort;
    }
}
