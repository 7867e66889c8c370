/*
 * Response payload holding the requested data as one Value string.
 */
namespace ZalteMex.Responses
{
    public class UserDataGetDataResponse
    {
        public string Value { get; set; }
    }
}
