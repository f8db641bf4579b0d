/// <summary>
/// Instance of a Seed; the crop it plants comes from its Seed item.
/// </summary>
public class SeedInstance : ItemInstance
{
    public SeedInstance(Seed seed) : base(seed)
    {
    }

    public SeedInstance(SeedInstance seedInstance) : base(seedInstance)
    {
    }
}
