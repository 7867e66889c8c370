/*
 * Request payload carrying a Token and an Id for a connection check.
 */
namespace ZalteMex.Requests
{
    public class AuthCheckConnectionRequest
    {
        public string Token { get; set; }
        public string Id { get; set; }
    }
}
