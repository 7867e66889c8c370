/*
 * Response payload holding a single Success flag for the ban request.
 */
namespace ZalteMex.Responses
{
    public class UserDataBanUserResponse
    {
        public bool Success { get; set; }
    }
}
