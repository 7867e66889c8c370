/*
 * Holds one ban record: the user or device banned, the reason, extra info, and its ActionTime and
 * EndTime timestamps.
 */
using System;

namespace ZalteMex
{
    public class Ban
    {
        public string Id { get; set; }

        public string UserId { get; set; }

        public string Reason { get; set; }

        public DateTime ActionTime { get; set; }

        public DateTime EndTime { get; set; }
        public string Info { get; set; }

        public string DeviceId { get; set; }
    }
}
