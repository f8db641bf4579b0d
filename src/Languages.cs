/*
 * Asset that holds the list of available languages, editable in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class Languages : ScriptableObject
{
    [SerializeField]
    public List<Language> languages;
}
