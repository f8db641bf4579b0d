/// <summary>
/// Instance of an Ingredient; ingredients carry no state beyond the base instance.
/// </summary>
public class IngredientInstance : ItemInstance
{
    public IngredientInstance(Ingredient ingredient) : base(ingredient)
    {
    }

    public IngredientInstance(IngredientInstance ingredientInstance) : base(ingredientInstance)
    {
    }
}
