/*
 * Response payload holding a single Success flag for the score update.
 */
namespace ZalteMex.Responses
{
    public class UserInfoUpdateScoreLeaderboardResponse
    {
        public bool Success { get; set; }
    }
}
