// Stands in for Newtonsoft.Json.Utilities.AotHelper of the Unity (AOT) build of Json.NET, which keeps
// generic collection types from being stripped. Under the JIT there is nothing to keep.
namespace Newtonsoft.Json.Utilities
{
    public static class AotHelper
    {
        public static void EnsureList<T>()
        {
        }

        public static void EnsureDictionary<TKey, TValue>()
        {
        }
    }
}
