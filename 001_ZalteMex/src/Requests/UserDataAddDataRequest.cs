/*
 * Request payload with a Key, an Id and the Value to add.
 */
using ZalteMex;

namespace ZalteMex.Requests
{
    public class UserDataAddDataRequest
    {
        public string Key { get; set; }
        public string Id { get; set; }

        public string Value { get; set; }
    }
}
