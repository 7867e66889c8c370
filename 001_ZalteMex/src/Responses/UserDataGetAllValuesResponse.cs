/*
 * Carries stored values as a string-to-string map, one entry per key.
 */
using System.Collections.Generic;

namespace ZalteMex.Responses
{
    public class UserDataGetAllValuesResponse
    {
        public Dictionary<string, string> Values { get; set; }
    }
}
