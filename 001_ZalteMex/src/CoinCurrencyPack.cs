/*
 * A currency pack subtype that adds no members of its own to CurrencyPack.
 */
namespace ZalteMex
{
    public class CoinCurrencyPack : CurrencyPack
    {
    }
}
