using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Looks texts up in the localisation sheet (Data/Localisation.tsv next to the game): one row per
/// key, tab separated, the key in column 0 and each language in the column given by its
/// spreadSheetIndex. An unknown key gives null and an empty cell an empty string.
/// </summary>
public class LocalisationSystem : MonoBehaviour
{
    private static LocalisationSystem _instance;

    public static LocalisationSystem instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LocalisationSystem>();
            }

            return _instance;
        }
    }

    private static Language currentLanguage;

    /// <summary>
    /// Starts as the scene's default language.
    /// </summary>
    public static Language CurrentLanguage
    {
        get
        {
            if (currentLanguage == null)
                currentLanguage = instance.defaultLanguage;
            return currentLanguage;
        }
        set => currentLanguage = value;
    }

    // Outlined texts use the TextMeshPro outline instead of two TextMesh copies.
    public bool useTMProOutline;

    [SerializeField] private Language defaultLanguage;
    [SerializeField] private string sheetPath = "Data/Localisation.tsv";

    private Dictionary<string, string[]> sheet;

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    public string GetString(string key)
    {
        // Read on first use, since other objects ask for texts in their own Awake.
        if (sheet == null)
            ReadSheet();

        if (key == null || !sheet.TryGetValue(key, out string[] row))
            return null;

        int column = CurrentLanguage.spreadSheetIndex;
        return column < row.Length ? row[column] : "";
    }

    private void ReadSheet()
    {
        sheet = new Dictionary<string, string[]>();

        // The first line holds the column titles.
        foreach (string line in File.ReadLines(Path.Combine(AppContext.BaseDirectory, sheetPath)).Skip(1))
        {
            string[] row = line.Split('\t');
            if (row[0].Length > 0)
                sheet[row[0]] = row;
        }
    }
}
