/*
 * Request payload attaching one Transaction to the user named by UserId.
 */
namespace ZalteMex.Requests
{
    public class UserDataAddTransactionRequest
    {
        public string UserId { get; set; }
        public Transaction Transaction { get; set; }
    }
}
