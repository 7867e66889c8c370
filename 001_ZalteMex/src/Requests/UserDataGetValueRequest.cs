/*
 * Request payload naming a UserKey and the value Id to read.
 */
namespace ZalteMex.Requests
{
    public class UserDataGetValueRequest
    {
        public string UserKey { get; set; }
        public string Id { get; set; }
    }
}
