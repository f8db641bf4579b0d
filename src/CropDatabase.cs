using UnityEngine;
using System.Collections.Generic;

public class CropDatabase : ScriptableObject 
{
    public Crop[] Crops;
    public int nextID;

    /// <summary>
    /// Gives the crop the next free id; the array is rebuilt, so Crops must not be null.
    /// </summary>
    public int AddCrop(Crop Crop)
    {
        Crop.id = nextID++;
        List<Crop> Cropsx = new List<Crop>(Crops);
        Cropsx.Add(Crop);
        Crops = Cropsx.ToArray();
        return Crop.id;
    }
}
