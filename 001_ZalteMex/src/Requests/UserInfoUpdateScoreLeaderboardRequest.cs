/*
 * Score update request with UserId, LeaderBoardName and an integer Score to record.
 */
namespace ZalteMex.Requests
{
    public class UserInfoUpdateScoreLeaderboardRequest
    {
        public string UserId { get; set; }
        public string LeaderBoardName { get; set; }
        public int Score { get; set; }
    }
}
