/*
 * Records one match: its ID, the participating users, a finished flag and a start timestamp held
 * in StartData.
 */
using System;
using System.Collections.Generic;

namespace ZalteMex
{
    public class Match
    {
        public string ID { get; set; }
        public List<User> Users { get; set; }
        public bool IsFinished { get; set; }
        public DateTime StartData { get; set; }
    }
}
