/*
 * Request payload setting one Value under Id for the user given by UserID and UserKey.
 */
namespace ZalteMex.Requests
{
    public class UserDataSetValueRequest
    {
        public string UserID { get; set; }

        public string UserKey { get; set; }

        public string Id { get; set; }

        public string Value { get; set; }
    }
}
