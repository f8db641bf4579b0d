/// <summary>
/// The inventory window (Inventory's slots), opened and closed with its toggle key.
/// </summary>
public class InventoryUI : UIWindow
{
    private static InventoryUI _instance;

    public static InventoryUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InventoryUI>();
            }

            return _instance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }
}
