namespace Lorderix.API
{
    /// <summary>
    /// HTTP method of a request. ServerCommunicator sends only these two.
    /// </summary>
    public enum MethodType
    {
        GET,
        POST,
    }
}
