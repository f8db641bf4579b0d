/*
 * Holds a tutorial pop-up's id together with a callback that builds its message text, a set-up
 * action, and an optional callback returning the GameObjects it displays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialPopUp
{
    public int ID { get; set; }
    public Func<string> GenMessage { get; set; }
    public Action SetUp { get; set; }
    public Func<List<GameObject>> DisplayCallback { get; set; }
    public TutorialPopUp(int id, Func<string> genMessage, Action setUp, Func<List<GameObject>> displayCallback = null)
    {
        GenMessage = genMessage;
        SetUp = setUp;
        ID = id;
        // DisplayCallback stays null when the caller passes no callback.
        DisplayCallback = displayCallback;
    }

}
