/*
 * Response payload holding the Value string produced by the add-data call.
 */
namespace ZalteMex.Responses
{
    public class UserDataAddDataResponse
    {
        public string Value { get; set; }
    }
}
