/*
 * Currency change request with a Key, an integer Value and a Force flag.
 */
namespace ZalteMex.Requests
{
    public class UserDataCurrencyRequest
    {
        public string Key { get; set; }

        public int Value { get; set; }

        public bool Force { get; set; }
    }
}
