/// <summary>
/// Base type for what a customer asks for: ItemRequest carries one item instance, and RoomRequest
/// carries the customer, an offered price and a haggle chance.
/// </summary>
public abstract class CustomerRequest
{
    
}

public class ItemRequest : CustomerRequest
{
    public ItemRequest(ItemInstance itemInstance)
    {
        this.itemInstance = itemInstance;
    }

    public ItemInstance itemInstance;
}

public class RoomRequest : CustomerRequest
{

    public RoomRequest(Customer customer, Price offer, float haggleChance)
    {
        this.customer = customer;
        this.offer = offer;
        this.haggleChance = haggleChance;
    }
    
    public Customer customer;

    public Price offer;
    public float haggleChance;
}
