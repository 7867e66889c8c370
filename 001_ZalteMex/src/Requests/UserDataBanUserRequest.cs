/*
 * Ban request naming the user, reason, info and device, with DeviceBanDays as an integer count of
 * days.
 */
namespace ZalteMex.Requests
{
    public class UserDataBanUserRequest
    {
        public string UserId { get; set; }
        public string Reason { get; set; }
        public string Info { get; set; }
        public string DeviceId { get; set; }
        public int DeviceBanDays { get; set; }
    }
}
