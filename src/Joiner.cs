using UnityEngine;

/// <summary>
/// A placed item that joins with copies of the same item placed next to it along its axis (benches,
/// counters): each piece shows the end, middle or single sprite that fits its neighbours.
/// </summary>
public class Joiner : MonoBehaviour
{
    [SerializeField] private Axis axis;
    [SerializeField] private float spacing = 1f;
    [SerializeField] private Sprite singleSprite;
    // Start is the left or bottom end, end the right or top end.
    [SerializeField] private Sprite startSprite;
    [SerializeField] private Sprite middleSprite;
    [SerializeField] private Sprite endSprite;

    // The neighbours found at the last update.
    private Joiner before;
    private Joiner after;

    /// <summary>
    /// Updates this piece, the pieces now beside it and those it was beside before it moved.
    /// </summary>
    public void JoinerPlaced()
    {
        Joiner oldBefore = before, oldAfter = after;
        UpdateSprite();

        foreach (Joiner joiner in new[] { oldBefore, oldAfter, before, after })
        {
            if (joiner != null) joiner.UpdateSprite();
        }
    }

    private void UpdateSprite()
    {
        before = FindNeighbour(-1);
        after = FindNeighbour(1);
        GetComponent<SpriteRenderer>().sprite = before != null && after != null ? middleSprite : before != null ? endSprite : after != null ? startSprite : singleSprite;
    }

    private Joiner FindNeighbour(int side)
    {
        Vector3 step = (axis == Axis.X ? Vector3.right : Vector3.up) * spacing * side;
        Item item = GetComponent<ItemSetup>().item;

        foreach (Joiner joiner in FindObjectsOfType<Joiner>())
        {
            if (joiner != this && joiner.axis == axis && joiner.GetComponent<ItemSetup>().item == item &&
                Vector3.Distance(joiner.transform.position, transform.position + step) < 0.01f)
            {
                return joiner;
            }
        }

        return null;
    }
}
