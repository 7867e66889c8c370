/*
 * Carries a list of Leaderboard entries: name, user id and score each.
 */
using System.Collections.Generic;

namespace ZalteMex.Responses
{
    public class UserInfoGetLeaderboardResponse
    {
        public List<Leaderboard> Leaderboard { get; set; }
    }
}
