using System;
using System.Collections.Generic;
using UnityEngine;


public class SurfaceSortOrder : MonoBehaviour
{
   
	// Highlight
	public GameObject surfaceHighlight;

	// Height
	public float height;

    public Transform[] transformsOnSurface;
    private void Awake()
    {
        // Populate transformsOnSurface with children initial transforms
        List<Transform> addList = new List<Transform>();
        // Children present at load count as already on the surface, and placeables are linked back
        // to it.
        foreach (Transform child in transform)
        {
            addList.Add(child);
            Placeable placeable = child.GetComponent<Placeable>();

            placeable?.SetUpSurface(this);
		}
        transformsOnSurface = addList.ToArray();


        ReorderHierarchy();
    }

    public void CheckReorder(Transform toCheck)
    {
        SetOrderSurface(toCheck, true);
    }

    [ContextMenu("Reorder Hierarchy")]
    private void ReorderHierarchy()
    {
        for (int i = 0; i < transformsOnSurface.Length; i++)
        {
            SetOrderSurface(transformsOnSurface[i], true);
        }
    }

    public System.Action OnItemAdded = () => { };
    public System.Action OnItemRemoved = () => { };

    public void AddToSurface(Transform toAdd)
    {
        // Add an object to the counter

        // Prevent adding duplicates
        if (Array.IndexOf(transformsOnSurface, toAdd) > -1)
        {
            return;
        }

        // Reparenting makes the item a child of the counter, so it moves and sorts with it.
        toAdd.parent = transform;

        // Add element to array of transforms
        if (transformsOnSurface == null)
        {
            transformsOnSurface = new Transform[1];
            transformsOnSurface[0] = toAdd;
        }
        else
        {
            // Create new temporary array with size +1 of the original array
            Transform[] temp = new Transform[transformsOnSurface.Length + 1];

			// Copy old array to new array
			Array.Copy(transformsOnSurface, temp, transformsOnSurface.Length);

			// Set the new array to the temp array
			transformsOnSurface = temp;

            transformsOnSurface[transformsOnSurface.Length - 1] = toAdd;
        }

        // Set this gameobject's order
        SetOrderSurface(toAdd, true);
        OnItemAdded();
	}

    public void RemoveFromSurface(Transform toRemove)
    {
        // An item that isn't on the surface is ignored, so the loop below always finds exactly one
        // match to skip.
        if (Array.IndexOf(transformsOnSurface, toRemove) < 0)
        {
            return;
        }

        // Detaches to the scene root; the caller must reparent it if needed.
        toRemove.parent = null;

        // Remove element from counter's array of transforms

        // Create new array with size - 1 of the original array
        Transform[] temp = new Transform[transformsOnSurface.Length - 1];

        // Copy old array to new array
        int i = 0, j = 0;
        while (i < temp.Length)
        {
            if (transformsOnSurface[j] != toRemove)
            {
                temp[i] = transformsOnSurface[j];
                ++i;
            }
            ++j;
        }

        // Set the new array to the temp array
        transformsOnSurface = temp;

        // Reset original objects order
        SetOrderSurface(toRemove, false);
        OnItemRemoved();
    }

    private void SetOrderSurface(Transform toSort, bool add)
    {
        //NOTE: This is where the objects behind the counter sit in the hierarchy - They go behind the counter

        CharacterAnimation charAnimComp = toSort.GetComponent<CharacterAnimation>();
        if (charAnimComp != null)
        {

            // Characters sort through the SortingGroup on their sprites child, not on the root.
            charAnimComp.sprites.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = add ? YToSortOrder(toSort.position.y) : 0;
        }
        else
        {
            // Otherwise it tries a SortingGroup on the object, then a lone SpriteRenderer; objects
            // with neither are skipped.
            UnityEngine.Rendering.SortingGroup sortingGroup = toSort.GetComponent<UnityEngine.Rendering.SortingGroup>();
            if (sortingGroup != null)
            {
                sortingGroup.sortingOrder = add ? YToSortOrder(toSort.position.y) : 0;
            }
			else
			{
				SpriteRenderer spriteRend = toSort.GetComponent<SpriteRenderer>();
				if (spriteRend != null)
                {
					spriteRend.sortingOrder = add ? YToSortOrder(toSort.position.y) : 0;
				}
			}
		}
       
    }
  
    private int YToSortOrder(float y)
    {
        // Lower y draws in front; for example, y 0.25 gives -2500 and y -0.1 gives 1000. Each step
        // of 0.0001 in y is one order step.
        return (int)(y * -10000);
    }
}
