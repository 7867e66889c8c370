/*
 * Request payload setting Name for the player identified by Id.
 */
namespace ZalteMex.Requests
{
    public class UserInfoSetPlayerNameRequest
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
