/*
 * Request payload holding only the DeviceId to check for a ban.
 */
namespace ZalteMex.Requests
{
    public class UserInfoCheckDeviceBanRequest
    {
        public string DeviceId { get; set; }
    }
}
