/*
 * Request payload changing value Id by an integer Difference for UserKey.
 */
namespace ZalteMex.Requests
{
    public class UserDataUpgradeValueRequest
    {
        public string UserKey { get; set; }

        public string Id { get; set; }

        public int Difference { get; set; }
    }
}
