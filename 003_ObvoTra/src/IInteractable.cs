/// <summary>
/// Something the player can use through InteractionManager's interact button.
/// </summary>
public interface IInteractable
{
    void OnInteract();
    bool CanInteract();
}
