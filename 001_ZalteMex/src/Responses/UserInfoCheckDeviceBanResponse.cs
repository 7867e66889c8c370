/*
 * Device ban response with an IsBan flag and an integer TimeToEnd.
 */
namespace ZalteMex.Responses
{
    public class UserInfoCheckDeviceBanResponse
    {
        public bool IsBan { get; set; }
        public int TimeToEnd { get; set; }
    }
}
