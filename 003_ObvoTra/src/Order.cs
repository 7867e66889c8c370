/*
 * Offers one reusable GameItem as the next order. SelectAnItem runs at Start and after each
 * delivery through Player.OnItemDelivered. In the unfinished tutorial it takes the tutorial list
 * in order; otherwise it picks a weighted random entry from items. It then reactivates the item
 * with a new type, coin value and icon. Interacting hands that same item to the player, which is
 * only allowed with empty hands.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Order : MonoBehaviour, IInteractable
{
    [SerializeField] private AudioDialogueType dialogueType;
    [SerializeField] private Items tutItems;
    [SerializeField] private Player player;
    [SerializeField] private Items items;
    [SerializeField] private GameItem item;
    [SerializeField] private SpriteRenderer orderItemSprite;
    [SerializeField] private int myDialogueIndex = 3;
    /// <summary>
    /// Position in tutItems. It rises when the player takes a tutorial item and also on each
    /// SetupItem call.
    /// </summary>
    private int currentTutItemIndex;

    private void OnEnable()
    {
        player.OnItemDelivered += SelectAnItem;
    }

    private void OnDisable()
    {
        player.OnItemDelivered -= SelectAnItem;
    }

    private void Start()
    {
        SelectAnItem();
    }

    private void SelectAnItem()
    {
        if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0)
        {
            // The coin amount is reset first because SetupItem and SetupTutItem add to it.
            ResetItemCoinAmount();
            SetupTutItem(currentTutItemIndex);
            return;
        }
    
        ResetItemCoinAmount();
        int[] itemWeights = new int[items.itemProperties.Length];

        for (int i = 0; i < items.itemProperties.Length; i++)
        {
            itemWeights[i] = items.itemProperties[i].spawnRate;
        }

        int randomItemIndex = GetRandomWeightIndex(itemWeights);
        SetupItem(randomItemIndex);
    }

    private void SetupItem(int itemIndex)
    {
        item.gameObject.SetActive(true);
        item.GetComponent<SpriteRenderer>().enabled = true;
        item.Type = items.itemProperties[itemIndex].type;
        // Random.Range with ints excludes the upper bound, so minCoinAmount 2 and maxCoinAmount 4
        // give 10 to 19 coins.
        item.CoinAmount += Random.Range(items.itemProperties[itemIndex].minCoinAmount * 5, items.itemProperties[itemIndex].maxCoinAmount * 5);
        orderItemSprite.sprite = items.itemProperties[itemIndex].itemIcon;
        currentTutItemIndex++;
    }

    public void OnInteract()
    {
        // The tutorial step counts only when the player takes the item with empty hands.
        if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && player.GetCurrentItem() == null && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0)
        {
            TutManager.instance.TutIsDone(myDialogueIndex);
            currentTutItemIndex++;
        }

        player.SetupItem(item);
        player.PlayDialogue(dialogueType);
    }

    public bool CanInteract()
    {
        if (SceneManager.GetActiveScene().name == TutManager.instance.sceneName && player.GetCurrentItem() == null && PlayerPrefs.GetInt(TutManager.instance.sceneName, 0) == 0)
        {
            // CanInteract already shows the next tutorial text whenever the player could pick up.
            TutManager.instance.ShowNextText();
        }
        return player.GetCurrentItem() == null;
    }

    /// <summary>
    /// Picks an index with probability proportional to its weight by testing each index in turn
    /// against the remaining sum. With weights 5, 3, 2, the first wins if a roll in 0..9 is below 5
    /// (50%). Otherwise the sum drops to 5 and the second wins on a roll below 3 (60% of the rest,
    /// so 30%). The last index takes what is left (20%). An empty array returns 0.
    /// </summary>
    private int GetRandomWeightIndex(int[] weights)
    {
        int sum = 0;

        for (int i = 0; i < weights.Length; i++)
        {
            sum += weights[i];
        }

        int index = 0;
        int lastIndex = weights.Length - 1;

        while (index < lastIndex)
        {
            if (Random.Range(0, sum) < weights[index])
            {
                return index;
            }

            sum -= weights[index++];
        }

        return index;
    }

    private void ResetItemCoinAmount()
    {
        item.CoinAmount = 0;
    }
    private void SetupTutItem(int itemIndex)
    {
        item.gameObject.SetActive(true);
        item.GetComponent<SpriteRenderer>().enabled = true;
        item.Type = tutItems.itemProperties[itemIndex].type;
        item.CoinAmount += Random.Range(tutItems.itemProperties[itemIndex].minCoinAmount * 5, tutItems.itemProperties[itemIndex].maxCoinAmount * 5);
        orderItemSprite.sprite = tutItems.itemProperties[itemIndex].itemIcon;
    }
}
