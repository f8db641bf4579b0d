using UnityEngine;

/// <summary>
/// Ties a placed object to its Item; Alternative picks one of the item's alternative sprites.
/// </summary>
public class ItemSetup : MonoBehaviour
{
    public Item item;
    [SerializeField] private int alternative;

    public int Alternative
    {
        get => alternative;
        set => alternative = value;
    }

    /// <summary>
    /// Shows the chosen alternative, or the item's own sprite when it has no alternatives.
    /// </summary>
    public void SetSprite()
    {
        GetComponent<SpriteRenderer>().sprite = item.alternatives != null && item.alternatives.Length > 0 ? item.alternatives[alternative] : item.sprite;
    }
}
