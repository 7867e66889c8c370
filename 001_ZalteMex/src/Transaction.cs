using System;

namespace ZalteMex
{
    /// <summary>
    /// One change of a player's currency, with where it came from.
    /// </summary>
    public class Transaction
    {
        public int Amount { get; set; }
        public string Source { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
    }
}
