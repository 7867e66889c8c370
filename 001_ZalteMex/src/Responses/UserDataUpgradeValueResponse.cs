/*
 * Response payload returning the integer NewBalance after the upgrade.
 */
namespace ZalteMex.Responses
{
    public class UserDataUpgradeValueResponse
    {
        public int NewBalance { get; set; }
    }
}
