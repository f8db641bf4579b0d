/*
 * Registry of recipe assets that gives out increasing ids as recipes are appended.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecipeDatabase : ScriptableObject
{
    public Recipe[] recipes;
    public int nextID;
    public int AddRecipe(Recipe recipe)
    {
        // Post-increment: with nextID 5 the recipe gets id 5 and nextID becomes 6. The array must
        // be non-null, and re-adding a recipe gives it a new id and a second entry.
        recipe.id = nextID++;
        List<Recipe> recipeList = new List<Recipe>(this.recipes);
        recipeList.Add(recipe);
        this.recipes = recipeList.ToArray();
        return recipe.id;
    }
}
