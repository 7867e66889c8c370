/*
 * Request payload holding only the Id whose friends are requested.
 */
namespace ZalteMex.Requests
{
    public class SocialRelGetFriendsRequest
    {
        public string Id { get; set; }
    }
}
