/*
 * Response payload holding the requested player Name as a string.
 */
namespace ZalteMex.Responses
{
    public class UserInfoGetPlayerNameResponse
    {
        public string Name { get; set; }
    }
}
