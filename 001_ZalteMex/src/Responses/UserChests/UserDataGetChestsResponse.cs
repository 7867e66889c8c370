/*
 * Chest list response pairing the chests with a NowTime timestamp set by the responder.
 */
using System;
using System.Collections.Generic;

namespace ZalteMex.Responses.UserChests
{
    public class UserDataGetChestsResponse
    {
        public ICollection<Chest> Chests { get; set; }

        public DateTime NowTime { get; set; }
    }
}
