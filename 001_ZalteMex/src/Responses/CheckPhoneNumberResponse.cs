/*
 * Response holding the UserId found for the checked phone number.
 */
namespace ZalteMex.Responses
{
    public class CheckPhoneNumberResponse
    {
        public string UserId { get; set; }
    }
}
