namespace ObvoTra
{
    /// <summary>
    /// A stored server call that can be started later without knowing its request and response types.
    /// </summary>
    public interface IConnection
    {
        void Post();
    }
}
