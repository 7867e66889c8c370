/*
 * Response payload holding a single IsOk flag for the connection check.
 */
namespace ZalteMex.Responses
{
    public class AuthCheckConnectionResponse
    {
        public bool IsOk { get; set; }
    }
}
