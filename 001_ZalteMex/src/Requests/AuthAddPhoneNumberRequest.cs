/*
 * Request payload pairing a user Id with a phone number to add.
 */
namespace ZalteMex.Requests
{
    public class AuthAddPhoneNumberRequest
    {
        public string Id { get; set; }

        public string PhoneNumber { get; set; }
    }
}
