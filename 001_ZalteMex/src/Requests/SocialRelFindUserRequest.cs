/*
 * User search request carrying a PlayerID, an Id and a Name.
 */
namespace ZalteMex.Requests
{
    public class SocialRelFindUserRequest
    {
        public string PlayerID { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
