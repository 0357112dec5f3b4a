namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Product search request; no member is read.
    /// </summary>
    public class SearchProductRequest
    {
    }
}
