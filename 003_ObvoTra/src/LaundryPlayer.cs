/// <summary>
/// Subclasses Player with no members of its own.
/// </summary>
public class LaundryPlayer : Player
{
}
