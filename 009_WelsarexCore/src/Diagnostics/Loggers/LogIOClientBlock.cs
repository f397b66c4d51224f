using System.Net.Sockets;
using Welsarex.Core.Diagnostics.Events;
using Welsarex.Core.Network;

namespace Welsarex.Core.Diagnostics.Loggers
{
    public class LogIOClientBlock : LoggerBlock
    {
        private LateBindingTcpClient client;

        private string remoteAddress;
        private int remotePort;
        private string nodeName;

        public LogIOClientBlock(string nodeName, string remoteAddress, int remotePort)
        {
            this.nodeName = nodeName;
            this.remoteAddress = remoteAddress;
            this.remotePort = remotePort;

            client = new LateBindingTcpClient();
            // The connection is opened in the constructor, so building the block triggers network
            // activity.
            client.Connect(remoteAddress, remotePort);
        }

        protected override ILogEvent ProcessEvent(ILogEvent logEvent)
        {
            SendLogMessage(logEvent.EventSource, nodeName, logEvent.SeverityLevel.ToString(),
                                              logEvent.GetFormattedMessage());
            return logEvent;
        }

        public void RegisterNode(string name)
        {
            client.WriteLine($"+node|{name}");
        }

        public void RemoveNode(string name)
        {
            client.WriteLine($"-node|{name}");
        }

        /// <summary>
        /// Register node on Log.io
        /// </summary>
        /// <param name="name">
        /// Node name
        /// </param>
        /// <param name="streams">
        /// List of streams to display on the node.
        /// </param>
        public void RegisterNode(string name, params string[] streams)
        {
            var commaSeparatedStreams = string.Join(",", streams);

            client.WriteLine($"+node|{name}|{commaSeparatedStreams}");
        }

        /// <summary>
        /// Sends a log message to Log.io
        /// </summary>
        /// <param name="stream">
        /// Stream name
        /// </param>
        /// <param name="node">
        /// Node name
        /// </param>
        /// <param name="level">
        /// Log  level (in messages varies, so put anything).
        /// </param>
        /// <param name="message">
        /// Log message
        /// </param>
        public void SendLogMessage(string stream, string node, string level, string message)
        {
            // Fields are separated by pipes, and the text is not escaped, so a pipe inside the
            // message may split fields.
            client.WriteLine($"+log|{stream}|{node}|{level}|{message}");
        }
    }
}
