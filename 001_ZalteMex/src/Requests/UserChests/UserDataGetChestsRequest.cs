/*
 * Request payload identifying a user by UserId and UserKey for chest lookup.
 */
namespace ZalteMex.Requests.UserChests
{
    public class UserDataGetChestsRequest
    {
        public string UserId { get; set; }
        public string UserKey { get; set; }
    }
}
