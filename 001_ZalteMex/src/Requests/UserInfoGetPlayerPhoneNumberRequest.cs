/*
 * Request payload holding only the Id whose phone number is requested.
 */
namespace ZalteMex.Requests
{
    public class UserInfoGetPlayerPhoneNumberRequest
    {
        public string Id { get; set; }
    }
}
