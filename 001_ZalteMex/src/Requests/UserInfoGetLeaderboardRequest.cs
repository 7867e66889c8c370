/*
 * Leaderboard request naming the leaderboard and an integer Count of entries.
 */
namespace ZalteMex.Requests
{
    public class UserInfoGetLeaderboardRequest
    {
        public string LeaderboardName { get; set; }
        public int Count { get; set; }
    }
}
