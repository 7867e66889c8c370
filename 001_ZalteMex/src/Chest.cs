using System;

namespace ZalteMex
{
    /// <summary>
    /// A chest in one of the player's slots. StartTime is set when the chest is prepared and it can
    /// be opened once the server's NowTime has passed StartTime plus UnlockSeconds.
    /// </summary>
    public class Chest
    {
        public int SlotIndex { get; set; }
        public string Type { get; set; }
        public int UnlockSeconds { get; set; }
        public DateTime? StartTime { get; set; }
    }
}
