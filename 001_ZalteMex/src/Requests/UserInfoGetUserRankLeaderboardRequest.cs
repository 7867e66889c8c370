/*
 * Rank request naming a UserId and the LeaderBoardName to look in.
 */
namespace ZalteMex.Requests
{
    public class UserInfoGetUserRankLeaderboardRequest
    {
        public string UserId { get; set; }

        public string LeaderBoardName { get; set; }
    }
}
