/*
 * Response type with an explicit empty constructor and no data members at all.
 */
namespace ZalteMex.Responses.UserChests
{
    public class UserDataAddChestResponse
    {
        public UserDataAddChestResponse() { }
    }
}
