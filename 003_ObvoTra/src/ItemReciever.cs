/*
 * Acts as a delivery point that accepts one item type from the player. CanInteract must run before
 * OnInteract: it caches the player's current item and colours the label green or red. OnInteract
 * then pays coins for a match or shows an error for a miss, and in both cases ends the delivery
 * through the player. While the tutorial scene is active and its PlayerPrefs flag is still 0, a
 * wrong item is refused outright and a right one advances the tutorial text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class ItemReciever : MonoBehaviour, IInteractable, IInteractCancable
{
    [SerializeField] private AudioDialogueType dialogueType;
    [SerializeField] private ItemType recieveItemType;
    [SerializeField] private Player player;
    [SerializeField] private SpriteRenderer labelWindow;
    [SerializeField] private GameObject errorSprite;
    private GameItem playerCurrentItem;
    [SerializeField] private int myDialogueIndex = 4;
    [SerializeField] private int mySecondDialogueIndex = 8;

    /// <summary>
    /// Uses the item cached by the last CanInteract, so it must follow a CanInteract call that
    /// returned true.
    /// </summary>
    public void OnInteract()
    {
        if(recieveItemType == playerCurrentItem.Type)
        {
            if(SceneManager.GetActiveScene().name == TutManager.instance.sceneName && PlayerPrefs.GetInt(TutManager.instance.sceneName,0) == 0)
            {
                if (playerCurrentItem.Type == ItemType.type2)
                {
                    TutManager.instance.TutIsDone(myDialogueIndex);
                    TutManager.instance.ShowNextText();
                }
                else if(playerCurrentItem.Type == ItemType.type3)
                {
                    TutManager.instance.TutIsDone(4);
                    TutManager.instance.ShowNextText();
                }
            }

            // Coins are added before CallForNewOrder below, because that call clears the player's
            // current item that IncreaseCoins reads.
            player.IncreaseCoins();
        }
        else
        {
            // The error sprite hides itself two seconds later through DeactivateErrorSprite.
            errorSprite.SetActive(true);
            StartCoroutine(DeactivateErrorSprite());
            player.WrongChoices++;
        }

        // These steps run for right and wrong items alike. CallForNewOrder deactivates the
        // delivered item and raises OnItemDelivered, which makes Order set up the next item, and
        // the label returns to white.
        player.PlayDialogue(dialogueType);
        player.GivePackage();
        player.CallForNewOrder();
        OnCancleInteraction();
    }

    public bool CanInteract()
    {
        playerCurrentItem = player.GetCurrentItem();

        if(playerCurrentItem != null)
        {
            // In the unfinished tutorial a mismatching item makes the receiver non-interactable
            // instead of showing red.
            if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0 && playerCurrentItem.Type != recieveItemType)
            {
                return false;
            }
            if (playerCurrentItem.Type == recieveItemType)
            {
                if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0)
                {
                    // The tutorial already advances during this check, before any OnInteract.
                    if (playerCurrentItem.Type == ItemType.type3)
                    {
                        TutManager.instance.TutIsDone(3);
                        TutManager.instance.ShowNextText();
                    }
                    else if (playerCurrentItem.Type == ItemType.type2)
                    {
                        TutManager.instance.TutIsDone(mySecondDialogueIndex);
                        TutManager.instance.ShowNextText();
                    }
                }
                labelWindow.color = Color.green;
            }
            else
            {
                labelWindow.color = Color.red;
            }
            // Outside the tutorial a wrong item still returns true, so the player can hand it in
            // and have it counted as a wrong choice.
            return true;
        }
        return false;
    }

    public void OnCancleInteraction()
    {
        labelWindow.color = Color.white;
    }

    IEnumerator DeactivateErrorSprite()
    {
        yield return new WaitForSeconds(2);
        errorSprite.SetActive(false);
    }
}
