/*
 * Response payload holding the user's integer Rank on the named leaderboard.
 */
namespace ZalteMex.Responses
{
    public class UserInfoGetUserRankLeaderboardResponse
    {
        public int Rank { get; set; }
    }
}
