using UnityEngine;

/// <summary>
/// Scene singleton holding the RecipeDatabase asset; looks Recipes up by id.
/// </summary>
public class RecipeDatabaseAccessor : MonoBehaviour
{
    private static RecipeDatabaseAccessor _instance;

    public RecipeDatabase recipeDatabase;

    public static RecipeDatabaseAccessor instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RecipeDatabaseAccessor>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    /// <summary>
    /// Null when no Recipe has the id.
    /// </summary>
    public Recipe GetRecipe(int id)
    {
        foreach (Recipe entry in recipeDatabase.recipes)
        {
            if (entry.id == id)
            {
                return entry;
            }
        }

        return null;
    }
}
