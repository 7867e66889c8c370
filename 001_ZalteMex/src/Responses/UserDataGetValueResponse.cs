/*
 * Response payload holding the requested value as one Value string.
 */
namespace ZalteMex.Responses
{
    public class UserDataGetValueResponse
    {
        public string Value { get; set; }
    }
}
