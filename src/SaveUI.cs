using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The save and load window. It lists the save files of Application.persistentDataPath as
/// SaveSlotUIs; loading tells whether a click loads a save or overrides it with a new one. A save
/// file is a SaveData written as JSON, named save_player_tavern_day_season_year. Loading reloads
/// the game scene, which then loads the save where it would otherwise start a new game;
/// OnLoadFadeOutStart is raised once the world (new or loaded) is in place, just before
/// GameManager.WorldLoaded is set.
/// </summary>
public class SaveUI : UISoloWindow
{
    private static SaveUI _instance;

    public static SaveUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SaveUI>();
            }

            return _instance;
        }
    }

    public bool loading;
    public Action OnLoadFadeOutStart = delegate { };

    // The game's scene; the title screen is scene 0.
    private const int gameScene = 1;
    // The save read by Load, kept across the scene reload for the new scene to load.
    private static SaveData saveToLoad;

    [SerializeField] private SaveSlotUI saveSlotPrefab;
    [SerializeField] private Transform saveSlotsParent;
    [SerializeField] private float saveSlotSpacing = 0.5f;
    // Shown only when saving: makes a new save file.
    [SerializeField] private SpriteButton newSaveButton;
    [SerializeField] private string tavernName = "Tavern";
    // Given to the player at the start of a new game.
    [SerializeField] private Quest[] firstQuests;

    private List<SaveSlotUI> saveSlots = new List<SaveSlotUI>();

    // SaveData keeps its state in private fields of [Serializable] types; subclasses of the item
    // and placed item saves keep their type through TypeNameHandling.
    private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
    {
        ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false },
        TypeNameHandling = TypeNameHandling.Auto
    };

    private static string SaveFolder => Application.persistentDataPath;

    protected override void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
        base.Awake();

        newSaveButton.OnInteractAction += NewSave;
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(NewGame());
    }

    /// <summary>
    /// Waits a frame so every Start has subscribed to OnLoadFadeOutStart first.
    /// </summary>
    private IEnumerator NewGame()
    {
        yield return null;

        if (saveToLoad != null)
        {
            saveToLoad.LoadGame();
            saveToLoad = null;
        }
        else
        {
            foreach (Quest quest in firstQuests)
            {
                QuestManager.instance.AddQuest(quest);
            }
        }

        OnLoadFadeOutStart();
        GameManager.instance.WorldLoaded = true;
    }

    public void OpenForSaving() => OpenFor(false);

    public void OpenForLoading() => OpenFor(true);

    // Also switches a window that is already open to the other use.
    private void OpenFor(bool loading)
    {
        this.loading = loading;
        newSaveButton.gameObject.SetActive(!loading);
        ListSaves();
        Open = true;
    }

    private void ListSaves()
    {
        foreach (SaveSlotUI slot in saveSlots)
        {
            Destroy(slot.gameObject);
        }
        saveSlots.Clear();

        if (!Directory.Exists(SaveFolder))
            return;

        foreach (string file in Directory.GetFiles(SaveFolder, "save_*").OrderByDescending(File.GetLastWriteTimeUtc))
        {
            SaveSlotUI slot = Instantiate(saveSlotPrefab, saveSlotsParent);
            slot.transform.localPosition = Vector3.down * saveSlotSpacing * saveSlots.Count;
            slot.SaveFileName = Path.GetFileName(file);
            slot.OnSaveClicked += SaveSlotClicked;
            slot.OnCrossClicked += DeleteSave;
            // The slot's cross button.
            slot.GetComponentInChildren<SpriteButton>(true).OnInteractAction += slot.CrossClicked;
            saveSlots.Add(slot);
        }
    }

    private void SaveSlotClicked(string saveFileName)
    {
        if (loading)
        {
            Load(saveFileName);
        }
        else
        {
            File.Delete(Path.Combine(SaveFolder, saveFileName));
            NewSave();
        }
    }

    public void NewSave()
    {
        SaveData saveData = new SaveData();
        saveData.SaveGame();

        GameDate date = WorldTime.instance.CurrentGameDate;
        string saveFileName = $"save_{PlayerInfo.playerName}_{tavernName}_{date.dayOfSeason + 1}_{(int)date.season + 1}_{date.year + 1}";

        Directory.CreateDirectory(SaveFolder);
        File.WriteAllText(Path.Combine(SaveFolder, saveFileName), JsonConvert.SerializeObject(saveData, jsonSettings));

        if (open)
            ListSaves();
    }

    /// <summary>
    /// A missing or unreadable file leaves the game as it is and shows an error; a readable one is
    /// loaded into a fresh game scene.
    /// </summary>
    public void Load(string saveFileName)
    {
        SaveData saveData;
        try
        {
            saveData = JsonConvert.DeserializeObject<SaveData>(File.ReadAllText(Path.Combine(SaveFolder, saveFileName)), jsonSettings);
            if (saveData == null)
                throw new InvalidDataException("Empty save file");
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Could not load save"));
            return;
        }

        saveToLoad = saveData;
        PauseMenuUI.instance.OnBeforeSceneReload();
        Time.timeScale = 1;
        SceneManager.LoadScene(gameScene);
    }

    private void DeleteSave(string saveFileName)
    {
        File.Delete(Path.Combine(SaveFolder, saveFileName));
        ListSaves();
    }
}
