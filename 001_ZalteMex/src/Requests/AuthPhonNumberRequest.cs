/*
 * Phone-number authentication request carrying a Key, the phone number, device id and app bundle.
 */
namespace ZalteMex.Requests
{
    public class AuthPhonNumberRequest
    {
        public string Key { get; set; }

        public string PhoneNumber { get; set; }

        public string DeviceId { get; set; }
        public string AppBundle { get; set; }
    }
}
