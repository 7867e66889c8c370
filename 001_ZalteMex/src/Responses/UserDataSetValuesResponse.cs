/*
 * Response type with no members, so it carries no data back.
 */
namespace ZalteMex.Responses
{
    public class UserDataSetValuesResponse
    {
    }
}
