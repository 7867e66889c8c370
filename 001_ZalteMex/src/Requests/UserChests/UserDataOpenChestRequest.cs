/*
 * Request payload naming a user and the chest SlotIndex to open.
 */
namespace ZalteMex.Requests.UserChests
{
    public class UserDataOpenChestRequest
    {
        public string UserId { get; set; }
        public string UserKey { get; set; }
        public int SlotIndex { get; set; }
    }
}
