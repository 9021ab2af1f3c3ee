namespace DiagnosticExplorer
{
    /// <summary>
    /// How serious a logged event is; the value is the level of its DiagnosticMsg.
    /// </summary>
    public enum EventSeverity
    {
        Low = 0,
        Info = 1,
        Warning = 2,
        Error = 3
    }
}
