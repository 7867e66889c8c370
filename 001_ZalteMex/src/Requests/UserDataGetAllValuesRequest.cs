/*
 * Request payload identifying a user by UserId and UserKey to fetch values.
 */
namespace ZalteMex.Requests
{
    public class UserDataGetAllValuesRequest
    {
        public string UserId { get; set; }
        public string UserKey { get; set; }
    }
}
