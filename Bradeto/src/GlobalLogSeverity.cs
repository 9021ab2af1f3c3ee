/*
 * Orders log severities, from Unknown at 0 up to Fatal at 7.
 */
namespace Bradeto
{
    public enum GlobalLogSeverity
    {
        Unknown,
        Debug,
        Trace,
        Information,
        Audit,
        Warning,
        Error,
        Fatal
    }
}
