namespace ObvoTra
{
    /// <summary>
    /// HTTP verbs; HttpClient sends the member's name as the method.
    /// </summary>
    public enum RequestType
    {
        GET,
        POST
    }
}
