/*
 * Shows every object in toEnable while hovered and hides them all when hover ends; OnHover always
 * returns true.
 */
using UnityEngine;

public class HoverEnable : MonoBehaviour,IHoverable
{
    public GameObject[] toEnable;
    
    public bool OnHover()
    {
        foreach(GameObject e in toEnable)
        {
            e.SetActive(true);
        }
        return true;
    }

    public void OffHover()
    {
        foreach(GameObject e in toEnable)
        {
            e.SetActive(false);
        }
    }
}
