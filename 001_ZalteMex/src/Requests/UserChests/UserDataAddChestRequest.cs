/*
 * Request payload adding a Chest to the user given by UserId and UserKey.
 */
namespace ZalteMex.Requests.UserChests
{
    public class UserDataAddChestRequest
    {
        public string UserId { get; set; }
        public string UserKey { get; set; }
        public Chest Chest { get; set; }
    }
}
