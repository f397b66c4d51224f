/*
 * Log severity levels whose values rise from Debug (0) to Critical (4).
 */
namespace Welsarex.Priririo.Finetuner.Core.Common
{
    public enum SeverityLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }
}
