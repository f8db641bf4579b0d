/*
 * Adds itself to the sound block list on Awake and removes itself once the last-start event fires.
 */
using System.Collections.Generic;
using UnityEngine;


public class First : MonoBehaviour
{
    private void Awake()
    {
        Sound.instance.blockSound.Add(this);

        CommonReferences.instance.OnLastStart += () => { Sound.instance.blockSound.Remove(this); };
    }
}
