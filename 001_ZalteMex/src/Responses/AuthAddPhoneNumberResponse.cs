/*
 * Response reporting Success and, through IsUsed, whether the number was already taken.
 */
namespace ZalteMex.Responses
{
    public class AuthAddPhoneNumberResponse
    {
        public bool Success { get; set; }
        public bool IsUsed { get; set; }
    }
}
