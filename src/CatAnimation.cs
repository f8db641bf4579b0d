/// <summary>
/// The cat's looks: direction and walking come from CharacterAnimBase (set by NPC); Sleep triggers
/// its sleeping animation.
/// </summary>
public class CatAnimation : CharacterAnimBase
{
    public void Sleep()
    {
        SetTrigger("Sleep");
    }
}
