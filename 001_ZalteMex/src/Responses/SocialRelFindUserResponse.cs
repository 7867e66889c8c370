/*
 * User search response: a list of nested UserInfo entries, each giving Id, Name and an IsFriend
 * flag.
 */
using System.Collections.Generic;

namespace ZalteMex.Responses
{
    public class SocialRelFindUserResponse
    {
        public class UserInfo
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public bool IsFriend { get; set; }
        }

        public List<UserInfo> Users { get; set; }
    }
}
