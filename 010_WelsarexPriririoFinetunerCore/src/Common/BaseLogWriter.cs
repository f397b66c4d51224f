/*
 * Log writer that observes LogEntry values: OnNext forwards each entry to the abstract WriteLog,
 * while OnError and OnCompleted do nothing unless overridden.
 */
namespace Welsarex.Priririo.Finetuner.Core.Common
{
	public abstract class BaseLogWriter : System.IObserver<LogEntry>
	{
		public abstract void WriteLog(LogEntry logEntry);

		public virtual void OnNext(LogEntry value)
		{
			WriteLog(value);
		}

		/// <seealso cref="System.IObserver{T}.OnError(System.Exception)"/>
		public virtual void OnError(System.Exception error) { }

		/// <seealso cref="System.IObserver{T}.OnCompleted()"/>
        public virtual void OnCompleted() { }
    }
}
