/// <summary>
/// The kind of an order item; ItemReciever accepts one kind.
/// </summary>
public enum ItemType
{
    none,
    type2,
    type3
}
