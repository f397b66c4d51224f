/*
 * Opens an append stream to a file under the local application data folder and writes UTF-8 text
 * lines to it. The path is resolved once, in the constructor, through the file services provider.
 * WriteLine flushes after every line. Dispose disposes the writer and then the underlying stream.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using Welsarex.Core.Services;

namespace Welsarex.Core.Diagnostics.Loggers
{
    public class TextFileWriterBase : IDisposable
    {
        public string FullPath { get; private set; }
        /// <summary>
        /// Output can be replaced. WriteLine then writes to the new writer, while Dispose disposes
        /// the new writer and the originally opened stream.
        /// </summary>
        public StreamWriter Output { get; set; }

        private Stream fileStream;
        private readonly IFileServicesProvider fileServicesProvider;
        private CultureInfo culture;

        public TextFileWriterBase(string filename, string folder, IFileServicesProvider fileServicesProvider, CultureInfo culture = null)
        {
            this.culture = culture ?? CultureInfo.InvariantCulture;
            this.fileServicesProvider = fileServicesProvider;

            FullPath = fileServicesProvider.GetPath(SpecialFolder.LocalAppData, folder, filename);
            fileStream = this.fileServicesProvider.GetAppendFileStream(FullPath);

            Output = new StreamWriter(fileStream, Encoding.UTF8);
        }

        public virtual void WriteLine(string text)
        {
            Output.WriteLine(text);
            // Flushing after each line pushes it to the stream at once, so lines are not left in
            // the writer's buffer if Dispose is never reached.
            Output.Flush();
        }

        public void Dispose()
        {
            Output?.Dispose();
            fileStream?.Dispose();
        }
    }
}
