namespace ZalteMex
{
    /// <summary>
    /// A player's score on one named leaderboard.
    /// </summary>
    public class Leaderboard
    {
        public string Name { get; set; }
        public string UserId { get; set; }
        public int Score { get; set; }
    }
}
