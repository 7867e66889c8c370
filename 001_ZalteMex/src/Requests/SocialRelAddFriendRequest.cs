/*
 * Request payload naming a user Id and the FriendId to add.
 */
namespace ZalteMex.Requests
{
    public class SocialRelAddFriendRequest
    {
        public string Id { get; set; }
        public string FriendId { get; set; }
    }
}
