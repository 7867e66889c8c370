/*
 * Currency change response with the resulting integer Balance and a Success flag.
 */
namespace ZalteMex.Responses
{
    public class UserDataCurrencyResponse
    {
        public int Balance { get; set; }
        public bool Success { get; set; }
    }
}
