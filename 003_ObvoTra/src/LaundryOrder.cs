/*
 * Builds laundry orders. At start and on each OnItemDelivered event from the player, it resets the
 * shared LaundryGameItem and clears the order icons. It then picks a shirt sprite and a random set
 * of distinct actions, places their icons in a dialogue panel chosen by the action count, and adds
 * up a coin reward. Interacting hands that item to the player, but only while the player holds
 * nothing. In the tutorial scene, before its PlayerPrefs key is set, the order is fixed to the
 * first action alone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaundryOrder : MonoBehaviour, IInteractable
{
    [SerializeField] int myDialogueIndex = 3;
    [SerializeField] AudioDialogueType dialogueType;
    [SerializeField] Player player;
    [SerializeField] LaundryActions actions;
    [SerializeField] LaundryGameItem item;
    [SerializeField] SpriteRenderer[] orderItemSprites;
    [SerializeField] DialougePanel[] dialoguePanels;
    SpriteRenderer itemSprite;
    DialougePanel currentDialoguePanel;
    Transform[] currentPositions;



    /// <summary>
    /// The subscription follows the enable state, so a disabled order stops reacting to deliveries.
    /// </summary>
    private void OnEnable()
    {
        player.OnItemDelivered += SelectAnItem;
    }
    private void OnDisable()
    {
        player.OnItemDelivered -= SelectAnItem;
    }

    void Start()
    {
        itemSprite = item.GetComponent<SpriteRenderer>();
        SelectAnItem();
    }

    /// <summary>
    /// Coins and icons are cleared before the setup, because setup adds to CoinAmount and fills the
    /// sprites from index 0.
    /// </summary>
    void SelectAnItem()
    {
        ResetItem();
        ResetOrderItemSprites();
        player.SetAnimatorDirtyParameter(true);

        // The int overload excludes 2, so the shirt index is 0 or 1.
        item.SetShirtSprite(Random.Range(0, 2));

        #region Tutorial
        if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0)
        {
            SetupTutActions();
        }
        else
        {
            SetupActions(); 
        }
        #endregion
    }

    void ResetItem()
    {
        ResetItemCoinAmount();
        itemSprite.enabled = true;
        item.Reset();
    }
    void ResetItemCoinAmount()
    {
        item.CoinAmount = 0;
    }
    void ResetOrderItemSprites()
    {
        for (int i = 0; i < orderItemSprites.Length; i++)
        {
            orderItemSprites[i].sprite = null;
            OrderSprite temp = orderItemSprites[i].GetComponent<OrderSprite>();
            temp.ToggleCheckMark(false);
            temp.type = LaundryActionType.none;
        }
    }

    void SetupActions()
    {
        List<LaundryActions.ActionProperties> allAvailableActions = GetAllActions();
        // The amount runs from 1 to the action count inclusive; for example, 3 actions gives 1, 2
        // or 3. dialoguePanels and orderItemSprites need at least that many entries.
        int randomAmount = Random.Range(1, actions.actionProperties.Length + 1);
        SelectDialogueBox(randomAmount);
        for (int i = 0; i < randomAmount; i++)
        {
            // Each pick is removed afterwards, so one order never repeats an action.
            int randomIndex = Random.Range(0, allAvailableActions.Count);

            item.laundryActionsTypes.Add(allAvailableActions[randomIndex].actionType);

            orderItemSprites[i].transform.position = currentPositions[i].position;
            orderItemSprites[i].sprite = allAvailableActions[randomIndex].actionIcon;
            orderItemSprites[i].GetComponent<OrderSprite>().type = allAvailableActions[randomIndex].actionType;

            // Per action, min 1 and max 3 yields 5 to 14 coins.
            item.CoinAmount += Random.Range(allAvailableActions[randomIndex].minCoinAmount * 5, allAvailableActions[randomIndex].maxCoinAmount * 5);

            allAvailableActions.Remove(allAvailableActions[randomIndex]);
        }
    }
    /// <summary>
    /// A fresh list is built so that removing picks leaves the actions asset's array untouched.
    /// </summary>
    List<LaundryActions.ActionProperties> GetAllActions()
    {
        List<LaundryActions.ActionProperties> temp = new List<LaundryActions.ActionProperties>();
        for (int i = 0; i < actions.actionProperties.Length; i++)
        {
            temp.Add(actions.actionProperties[i]);
        }

        return temp;
    }
    public void OnInteract()
    {
        #region TutOn
        if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && player.GetCurrentItem() == null && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0)
        {
            TutManager.instance.TutIsDone(myDialogueIndex);
        }
        #endregion

        player.SetupItem(item);
        player.PlayDialogue(dialogueType);
    }

    public bool CanInteract()
    {
        #region TutOn
        // Each call with empty hands in the tutorial also advances the tutorial text.
        if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && player.GetCurrentItem() == null && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0)
        {
            TutManager.instance.ShowNextText();
        }
        #endregion

        // Accepts only with empty hands, so a second item cannot be taken while one is carried.
        return player.GetCurrentItem() == null;
    }

    public void SelectDialogueBox(int actionsAmount)
    {
        // The previous panel is hidden so that only one panel shows at a time.
        if(currentDialoguePanel != null)
        {
            currentDialoguePanel.gameObject.SetActive(false);
        }
        // The panel index is the count minus one: 2 actions selects dialoguePanels[1], and its
        // spriteOrderPositions place the icons.
        currentDialoguePanel = dialoguePanels[actionsAmount - 1];
        currentDialoguePanel.gameObject.SetActive(true);
        currentPositions = currentDialoguePanel.spriteOrderPositions;
    }
    #region Tutorial
    private void SetupTutActions()
    {
        List<LaundryActions.ActionProperties> allAvailableActions = GetAllActions();
        // The tutorial always uses one action, the first in the asset, so its order is the same
        // each time.
        int randomAmount = 1;
        SelectDialogueBox(randomAmount);
        for (int i = 0; i < randomAmount; i++)
        {
            int randomIndex = 0;

            item.laundryActionsTypes.Add(allAvailableActions[randomIndex].actionType);

            orderItemSprites[i].transform.position = currentPositions[i].position;
            orderItemSprites[i].sprite = allAvailableActions[randomIndex].actionIcon;
            orderItemSprites[i].GetComponent<OrderSprite>().type = allAvailableActions[randomIndex].actionType;

            item.CoinAmount += Random.Range(allAvailableActions[randomIndex].minCoinAmount * 5, allAvailableActions[randomIndex].maxCoinAmount * 5);

            allAvailableActions.Remove(allAvailableActions[randomIndex]);
        }
    } 
    #endregion
}
