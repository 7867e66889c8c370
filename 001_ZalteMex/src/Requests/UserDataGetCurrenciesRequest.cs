/*
 * Request payload holding only the Id whose currencies are requested.
 */
namespace ZalteMex.Requests
{
    public class UserDataGetCurrenciesRequest
    {
        public string Id { get; set; }
    }
}
