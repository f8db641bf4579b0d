/*
 * Stores crop assets; AddCrop gives the crop the current nextID, advances the counter, and appends
 * the crop by rebuilding the array.
 */
using UnityEngine;
using System.Collections.Generic;

public class CropDatabase : ScriptableObject 
{
    public Crop[] Crops;
    public int nextID;

    public int AddCrop(Crop crop)
    {
        crop.id = nextID++;
        List<Crop> cropList = new List<Crop>(Crops);
        cropList.Add(crop);
        Crops = cropList.ToArray();
        return crop.id;
    }
}
