/*
 * Response payload whose single Succes flag reports the add-friend outcome.
 */
namespace ZalteMex.Responses
{
    public class SocialRelAddFriendResponse
    {
        public bool Succes { get; set; }
    }
}
