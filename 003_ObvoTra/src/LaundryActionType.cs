/// <summary>
/// The work a laundry order asks for; each LaundryItemActor station does one.
/// </summary>
public enum LaundryActionType
{
    none,
    wash,
    dry,
    iron
}
