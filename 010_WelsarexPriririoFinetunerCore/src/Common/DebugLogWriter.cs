/*
 * Log writer whose WriteLog rejects a null entry and otherwise writes nothing.
 */
namespace Welsarex.Priririo.Finetuner.Core.Common
{
	public class DebugLogWriter : BaseLogWriter
	{
		public override void WriteLog(LogEntry logEntry)
		{
            if (logEntry == null) throw new System.ArgumentNullException(nameof(logEntry));
		}
	}
}
