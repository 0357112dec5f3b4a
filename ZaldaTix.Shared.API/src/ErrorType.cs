namespace ZaldaTix.Shared.API
{
    /// <summary>
    /// Kind of failure carried by HttpResponseException and sent to the client with it.
    /// </summary>
    public enum ErrorType
    {
        Validation,
        Operation,
        Unknown
    }
}
