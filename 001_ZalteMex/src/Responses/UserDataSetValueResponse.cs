/*
 * Response payload returning an integer NewBalance after a value is set.
 */
namespace ZalteMex.Responses
{
    public class UserDataSetValueResponse
    {
        public int NewBalance { get; set; }
    }
}
