/*
 * Request payload holding only the Id whose player name is requested.
 */
namespace ZalteMex.Requests
{
    public class UserInfoGetPlayerNameRequest
    {
        public string Id { get; set; }
    }
}
