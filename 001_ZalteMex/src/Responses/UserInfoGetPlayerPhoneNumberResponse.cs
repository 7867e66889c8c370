/*
 * Response payload holding the requested PhoneNumber as a string.
 */
namespace ZalteMex.Responses
{
    public class UserInfoGetPlayerPhoneNumberResponse
    {
        public string PhoneNumber { get; set; }
    }
}
