/*
 * Request payload naming a Key and an Id to read data.
 */
using ZalteMex;

namespace ZalteMex.Requests
{
    public class UserDataGetDataRequest
    {
        public string Key { get; set; }
        public string Id { get; set; }
    }
}
