/*
 * Response payload with the user's Gem and Coin balances as integers.
 */
namespace ZalteMex.Responses
{
    public class UserDataGetCurrenciesResponse
    {
        public int Gem { get; set; }
        public int Coin { get; set; }
    }
}
