/*
 * Remembers the tab sprite's starting sorting order, so Show can draw the tab at order 0 and Hide
 * can restore the saved value.
 */
using UnityEngine;

public class OrderTab : MonoBehaviour
{
    public Category category;
    
    private int originalSortOrder;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        originalSortOrder = GetComponent<SpriteRenderer>().sortingOrder;
    }

    public void Hide()
    {
        GetComponent<SpriteRenderer>().sortingOrder = originalSortOrder;
    }

    public void Show()
    {
        GetComponent<SpriteRenderer>().sortingOrder = 0;
    }
}
