/*
 * Request payload carrying an Id and a Pass string.
 */
namespace ZalteMex.Requests
{
    public class AlbusAddAdminRequest
    {
        public string Id { get; set; }
        public string Pass { get; set; }
    }
}
