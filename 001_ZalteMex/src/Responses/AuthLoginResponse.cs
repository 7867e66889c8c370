/*
 * Login response with a Token, an integer Dementor, a ban flag and a device-change flag.
 */
namespace ZalteMex.Responses
{
    public class AuthLoginResponse
    {
        public string Token { get; set; }
        public int Dementor { get; set; }

        public bool IsBan { get; set; }

        public bool DeviceChanged { get; set; }
    }
}
