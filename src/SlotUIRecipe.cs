/*
 * A slot view whose Available flag shows a red box whenever the recipe is not available.
 */
using UnityEngine;


public class SlotUIRecipe : SlotUI
{

    [SerializeField] private GameObject redBox;

    public bool Available {
        get { 
            return available;
        } 
        set {
            available = value;
            redBox.SetActive(!available);
        }
    }
    private bool available = true;
}
