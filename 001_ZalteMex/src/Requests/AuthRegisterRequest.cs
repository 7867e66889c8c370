/*
 * Registration request carrying a Key, device id, app bundle and a flag to recover an old account.
 */
using ZalteMex;

namespace ZalteMex.Requests
{
    public class AuthRegisterRequest
    {
        public string Key { get; set; }

        public bool RecoverOldAccount { get; set; }

        public string DeviceId { get; set; }

        public string AppBundle { get; set; }
    }
}
