/*
 * Myket request data: package, pack and token strings, with no key field.
 */
namespace EltaRen.Request
{
    public class MyketRequest : Request
    {
        public string Package { get; set; }
        public string Pack { get; set; }
        public string Token { get; set; }
    }
}
