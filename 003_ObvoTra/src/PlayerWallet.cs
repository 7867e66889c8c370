using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coins the player earns in the scene, shown in coinsText.
/// </summary>
public class PlayerWallet : MonoBehaviour
{
    [SerializeField] private Text coinsText;
    private int coins;

    private void Start()
    {
        coinsText.text = coins.ToString();
    }

    public void IncreaseCoins(int amount)
    {
        coins += amount;
        coinsText.text = coins.ToString();
    }
}
