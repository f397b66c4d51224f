/*
 * Appends each event's formatted message as a line to a log file and passes the event on. The
 * message is formatted with the given culture, or with the invariant culture by default. The file
 * is opened once in the constructor through a TextFileWriterBase under a fixed folder name. If no
 * file services provider is given, one is taken from the ServiceLocator.
 */
using System.Globalization;
using Welsarex.Core.Diagnostics.Events;
using Welsarex.Core.Services;

namespace Welsarex.Core.Diagnostics.Loggers
{
    public class FileWriterBlock : LoggerBlock
    {
        private readonly IFileServicesProvider fileServicesProvider;
        private readonly CultureInfo culture;
        private readonly TextFileWriterBase logFile;

        /// <summary>
        /// The full path the writer resolved when the file was opened.
        /// </summary>
        public string FilePath => logFile.FullPath;

        public FileWriterBlock(string filename, CultureInfo culture = null, IFileServicesProvider fileServicesProvider = null)
        {
            this.culture = culture ?? CultureInfo.InvariantCulture;

            this.fileServicesProvider = fileServicesProvider ?? ServiceLocator.GetService<IFileServicesProvider>();

            logFile = new TextFileWriterBase(filename, "Dradedor", this.fileServicesProvider, this.culture);
        }

        protected override ILogEvent ProcessEvent(ILogEvent logEvent)
        {
            logFile.WriteLine(logEvent.GetFormattedMessage(culture));

            return logEvent;
        }
    }
}
