/*
 * Holds a friends list: each friend is a User with an Id and a Name.
 */
using System.Collections.Generic;

namespace ZalteMex.Responses
{
    public class SocialRelGetFriendsResponse
    {
        public class User
        {
            public string Id { get; set; }
            public string Name { get; set; }
        }

        public List<User> Friends { get; set; }
    }
}
