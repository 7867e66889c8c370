/*
 * Batch request carrying a UserKey and a Datas dictionary of string pairs.
 */
using System.Collections.Generic;

namespace ZalteMex.Requests
{
    public class UserDataSetValuesRequest
    {
        public string UserKey { get; set; }
        public Dictionary<string, string> Datas { get; set; }
    }
}
