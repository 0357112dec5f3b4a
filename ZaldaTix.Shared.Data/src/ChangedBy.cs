namespace ZaldaTix.Shared.Data
{
    /// <summary>
    /// Who made a saved change; 0 (Local) is a change made on this server, the only kind it publishes.
    /// </summary>
    public enum ChangedBy
    {
        Local = 0
    }
}
