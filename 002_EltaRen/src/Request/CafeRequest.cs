/*
 * Cafe request data: package, pack, token and key strings, plus the inherited market.
 */
namespace EltaRen.Request
{
    public class CafeRequest : Request
    {
        public string Package { get; set; }
        public string Pack { get; set; }
        public string Token { get; set; }
        public string Key { get; set; }
    }
}
