/*
 * Tracks the interactable that the player's 2D trigger last touched and drives an on-screen
 * button. Entering a trigger shows the button when the target allows interaction. Exiting sends a
 * cancel notice and hides the button. The public Interact runs the current target once and hides
 * the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractionManager : MonoBehaviour
{
    private IInteractable currentInteractable;
    [SerializeField] private Button interactButton;

    private void Start()
    {
        interactButton.gameObject.SetActive(false);
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Overwritten on every trigger enter, so the most recent collider wins, and null (with the
        // button hidden) when it has no IInteractable.
        currentInteractable = other.GetComponent<IInteractable>();
        if (currentInteractable != null)
        {
            Debug.Log("Interact: " + currentInteractable.CanInteract().ToString());
            // When CanInteract returns false, currentInteractable stays set and the button keeps
            // its previous visibility.
            if (currentInteractable.CanInteract())
            {
                interactButton.gameObject.SetActive(true);
            }
        }
        else
        {
            interactButton.gameObject.SetActive(false);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // The cancel notice goes to whichever collider is leaving, whether or not it set
        // currentInteractable.
        IInteractCancable canInteractCancable = other.GetComponent<IInteractCancable>();
        if (other.GetComponent<IInteractCancable>() != null)
        {
            canInteractCancable.OnCancleInteraction();
        }

        // Any exit clears the target, not only the exit of the collider that set it.
        if (currentInteractable != null)
        {
            currentInteractable = null;
            interactButton.gameObject.SetActive(false);
        }
    }

    public void Interact()
    {
        if (currentInteractable != null)
        {
            currentInteractable.OnInteract();
            // Clearing after OnInteract limits each press to one call. The player must enter a
            // trigger again to interact again.
            currentInteractable = null;
            interactButton.gameObject.SetActive(false);
        }
    }
}
