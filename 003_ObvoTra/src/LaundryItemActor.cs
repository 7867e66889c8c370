/*
 * Runs one laundry station. CanInteract caches the player's LaundryGameItem in playerCurrentItem,
 * and OnInteract, CheckPackage and GiveBackPackage all rely on that cache, so CanInteract must run
 * first. Interacting parks the item at itemCheckPos for one second, then hands it back, removes
 * this station's action from the item's list and ticks the matching order icons. When this station
 * clears the last pending action, a new item type, bubble icon and extra coin reward are rolled.
 * In the tutorial scene, while its PlayerPrefs key is 0, only a station whose action is pending
 * accepts the item, and tutorial text is advanced.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LaundryItemActor : MonoBehaviour, IInteractable, IInteractCancable
{
    [SerializeField] int myDialogueIndex = 4;
    [SerializeField] private AudioDialogueType dialogueType;
    [SerializeField] private AudioSource audioSource;

    [SerializeField] OrderSprite[] allOrderSprites;
    
    [SerializeField] LaundryActionType actionType;
    [SerializeField] Items actorItems;
    [SerializeField] Player player;
    
    /// <summary>
    /// This is null when the player holds nothing or holds an item that is not a LaundryGameItem.
    /// </summary>
    LaundryGameItem playerCurrentItem;

    [SerializeField] GameObject fillBar;

    [SerializeField] Sprite idleSprite;
    [SerializeField] Sprite workSprite;

    [Header("Item Props")]
    [SerializeField] SpriteRenderer itemSpriteRenderer;
    [SerializeField] Transform itemDialogueBubble;
    [SerializeField] Transform itemCheckPos;
    SpriteRenderer mySprite;
    SpriteRenderer itemBubbleSprite;

    [Header("Interact Button Props")]
    [SerializeField] Image interactionButtonImage;
    [SerializeField] Sprite actionIcon;
    [SerializeField] Sprite interactIcon;

    /// <summary>
    /// This is true only if this station's action was pending at interact time, so a station whose
    /// action is not on the list never rolls a new item.
    /// </summary>
    bool canSelectNewItem;
    Mover mover;

    void Start()
    {
        mySprite = GetComponent<SpriteRenderer>();
        itemBubbleSprite = itemDialogueBubble.GetChild(0).GetComponent<SpriteRenderer>();
        mover = player.GetComponent<Mover>();
    }

    public bool CanInteract()
    {
        playerCurrentItem = player.GetCurrentItem() as LaundryGameItem;
        // Non-laundry items and items with no pending actions are refused.
        if(playerCurrentItem != null && playerCurrentItem.laundryActionsTypes.Count > 0)
        {
            #region Tutorial
            // Outside this tutorial case, any station accepts an item that has pending actions,
            // even one that is not on its list.
            if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0 
                && !playerCurrentItem.laundryActionsTypes.Contains(actionType))
            {
                return false;
            }
            #endregion

            if (playerCurrentItem.laundryActionsTypes.Contains(actionType))
            {
                #region Tutorial
                if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0)
                {
                    TutManager.instance.ShowNextText();
                }
                #endregion
            }

            interactionButtonImage.sprite = actionIcon;
            return true;
        }
        return false;
    }

    public void OnInteract()
    {
        #region TutOn
        if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0)
        {
            TutManager.instance.TutIsDone(myDialogueIndex);
        }
        #endregion

        // Movement is locked here and restored 0.25 s after the hand-back, so the player is held
        // for about 1.25 s.
        mover.CanMove = false;
        if(playerCurrentItem.laundryActionsTypes.Contains(actionType))
        {
            canSelectNewItem = true;
        }
        StartCoroutine(CheckPackage());
        player.PlayDialogue(dialogueType);
    }

    IEnumerator CheckPackage()
    {
        GetPackageForInspection();
        yield return new WaitForSeconds(1);
        GiveBackPackage();
    }

    void GetPackageForInspection()
    {
        audioSource.Play();
        fillBar.SetActive(true);
        if (workSprite != null)
        {
            mySprite.sprite = workSprite;
        }
        player.GivePackage();

        itemSpriteRenderer.enabled = true;
        playerCurrentItem.transform.position = itemCheckPos.position;
    }

    void GiveBackPackage()
    {
        audioSource.Stop();
        fillBar.SetActive(false);

        player.SetupItem(playerCurrentItem);
        // Removing a type that is not in the list changes nothing, so a non-matching station only
        // plays its animation and sound.
        playerCurrentItem.laundryActionsTypes.Remove(actionType);
        ActivateOrderSpriteCheckMark(actionType);
        
        if(workSprite != null)
        {
            mySprite.sprite = idleSprite;
        }

        CheckActionsForSelectingNewItem();
        StartCoroutine(EnableMovement());

        #region TutOn
        if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0)
        {
            TutManager.instance.ShowNextText();
        }
        #endregion
    }

    void CheckActionsForSelectingNewItem()
    {
        // For example, list [wash, iron] at the iron station after wash is done leaves Count 0
        // with the flag true, so a new item is set up.
        if(playerCurrentItem.laundryActionsTypes.Count == 0 && canSelectNewItem)
        {
            player.SetAnimatorDirtyParameter(false);
            SetupNewItem();
            canSelectNewItem = false;
        }
    }
    void SetupNewItem()
    {
        // The int overload excludes the max, so any index of itemProperties can come up; the
        // tutorial forces index 0.
        int randomItem = Random.Range(0, actorItems.itemProperties.Length);
        #region Tutorial
        if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0)
        {
            randomItem = 0;
        }
        #endregion
        playerCurrentItem.Type = actorItems.itemProperties[randomItem].type;

        itemDialogueBubble.gameObject.SetActive(true);
        itemBubbleSprite.sprite = actorItems.itemProperties[randomItem].itemIcon;
        // Coins are scaled by 5 with an exclusive max: min 2, max 4 adds 10 to 19 on top of the
        // order's reward.
        playerCurrentItem.CoinAmount += Random.Range(actorItems.itemProperties[randomItem].minCoinAmount * 5, actorItems.itemProperties[randomItem].maxCoinAmount * 5);
    }

    IEnumerator EnableMovement()
    {
        yield return new WaitForSeconds(0.25f);
        mover.CanMove = true;
    }

    void ActivateOrderSpriteCheckMark(LaundryActionType type)
    {
        // Every icon with this type is ticked, not just the first one.
        for (int i = 0; i < allOrderSprites.Length; i++)
        {
            if(allOrderSprites[i].type == type)
            {
                allOrderSprites[i].ToggleCheckMark(true);
            }
        }
    }

    public void OnCancleInteraction()
    {
        // Restores the default icon that CanInteract swapped out.
        interactionButtonImage.sprite = interactIcon;
    }
}
