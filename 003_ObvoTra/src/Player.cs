/*
 * Holds the item the player carries and forwards animation, dialogue and coin calls. SetupItem
 * takes an order's item and hides its sprite, and IncreaseCoins pays its coin amount through
 * PlayerWallet. CallForNewOrder deactivates and drops the item, then raises OnItemDelivered so the
 * order sets up the next one. IncreaseCoins needs the item, so it must come before
 * CallForNewOrder.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    [SerializeField] private Transform itemPos;
    [SerializeField] private GameObject dialogueCloud;
    [SerializeField] private PlayerAudio playerAudio;
    private GameItem currentItem;
    private PlayerWallet playerWallet;
    protected Animator animator;
    public event Action OnItemDelivered;
    private int wrongChoices;

    public int WrongChoices { get => wrongChoices; set => wrongChoices = value; }

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        // PlayerWallet is fetched in Start, so IncreaseCoins works only after this object has
        // started.
        playerWallet = GetComponent<PlayerWallet>();
    }

    public void SetupItem(GameItem newItem)
    {
        animator.SetTrigger("Pick");
        animator.SetBool("Carry", true);
        currentItem = newItem;
        currentItem.GetComponent<SpriteRenderer>().enabled = false;
    }

    public GameItem GetCurrentItem()
    {
        return currentItem;
    }

    public bool HasItem()
    {
        return currentItem != null;
    }

    public virtual void CallForNewOrder()
    {
        if (dialogueCloud != null)
        {
            dialogueCloud.SetActive(false);
        }
        // Deactivation makes GameItem.OnDisable return the item to its starting position before
        // Order reactivates it.
        currentItem.gameObject.SetActive(false);
        currentItem = null;
        OnItemDelivered?.Invoke();
    }

    public void IncreaseCoins()
    {
        playerWallet.IncreaseCoins(currentItem.CoinAmount);
    }

    public void GivePackage()
    {
        animator.SetTrigger("Give");
        animator.SetBool("Carry", false);
    }

    public void SetAnimatorDirtyParameter(bool isDirty)
    {
        animator.SetBool("Dirty", isDirty);
    }

    public void PlayDialogue(AudioDialogueType dialogueType)
    {
        playerAudio.PlayDialogue(dialogueType);
    }
}
