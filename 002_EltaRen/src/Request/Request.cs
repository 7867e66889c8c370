/*
 * Base request type naming its target market; an unset CurrentMarket defaults to Cafe.
 */
namespace EltaRen.Request
{
    public class Request
    {
        public enum Market
        {
            Cafe,
            Myket
        }


        public Market CurrentMarket { get; set; }
    }
}
