/// <summary>
/// The cat's looks: direction and walking come from CharacterAnimBase (set by NPC); Sleep curls
/// it up until it moves again.
/// </summary>
public class CatAnimation : CharacterAnimBase
{
    public void Sleep()
    {
        SetTrigger("Sleep");
    }
}
