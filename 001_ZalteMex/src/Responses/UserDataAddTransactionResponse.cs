/*
 * Response payload holding a single Success flag for the added transaction.
 */
namespace ZalteMex.Responses
{
    public class UserDataAddTransactionResponse
    {
        public bool Success { get; set; }
    }
}
