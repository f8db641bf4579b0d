/*
 * Shows an item's icon and quality badge on sprite renderers, also while in edit mode. Assigning
 * ItemInstance picks the item's own icon or a shared default sprite, then updates the quality
 * badge to match.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Icon : MonoBehaviour
{
    private ItemInstance itemInstance;
    [SerializeField] SpriteRenderer qualitySR;

    public ItemInstance ItemInstance
    {
        get => itemInstance;
        set
        {
            itemInstance = value;
            
            // A null item shows the default sprite and returns before SetQuality, so the quality
            // badge keeps whatever state it had before.
            if (itemInstance==null)
            {
                IconSpriteRenderer.sprite = CommonReferences.instance.defaultBagIcon;
                return;
            }
            
            if(itemInstance.GetItem().icon!=null)
                IconSpriteRenderer.sprite = itemInstance.GetItem().icon;
            else
                IconSpriteRenderer.sprite = CommonReferences.instance.defaultBagIcon;
                    
            SetQuality();
        }
    }

    private SpriteRenderer iconSpriteRenderer;
    private SpriteRenderer IconSpriteRenderer
    {
        get
        {
            // Fetched from this object on first use and cached, so later calls skip the lookup.
            if (iconSpriteRenderer==null)
            {
                iconSpriteRenderer = GetComponent<SpriteRenderer>();
            }
            return iconSpriteRenderer;
        }
    }

    public void SetColor(Color color)
    {
        IconSpriteRenderer.color = color;
    }

    public void SetIconImage(Sprite sprite)
    {
        IconSpriteRenderer.sprite = sprite;
        IconSpriteRenderer.gameObject.SetActive(true);
    }

    private void SetQuality()
    {
        if(itemInstance.quality==Quality.None)
            qualitySR.enabled = false;
        else
            qualitySR.enabled = true;
        
        // If ItemQuality has no instance, the null-conditional leaves the badge sprite null.
        qualitySR.sprite = ItemQuality.instance?.GetQualitySprite(itemInstance.quality);
    }
}
