/*
 * Login request payload with user Id, Key and the caller's DeviceId.
 */
namespace ZalteMex.Requests
{
    public class AuthLoginRequest
    {
        public string Id { get; set; }
        public string Key { get; set; }
        public string DeviceId { get; set; }
    }
}
