/// <summary>
/// An interactable that is told when the player walks away from it.
/// </summary>
public interface IInteractCancable
{
    void OnCancleInteraction();
}
