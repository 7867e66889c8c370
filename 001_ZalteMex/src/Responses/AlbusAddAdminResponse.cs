/*
 * Response payload holding a single Success flag for the admin request.
 */
namespace ZalteMex.Responses
{
    public class AlbusAddAdminResponse
    {
        public bool Success { get; set; }
    }
}
