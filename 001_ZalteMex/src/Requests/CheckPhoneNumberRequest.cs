/*
 * Request payload holding only the phone number to look up.
 */
namespace ZalteMex.Requests
{
    public class CheckPhoneNumberRequest
    {
        public string PhoneNumber { get; set; }
    }
}
