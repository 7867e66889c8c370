/*
 * Registration response returning the whole User object rather than selected fields.
 */
namespace ZalteMex.Responses
{
    public class AuthRegisterResponse
    {
        public User User { get; set; }
    }
}
