using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Dradedor.Core.Utility.Logging;
using Xunit;

public class LoggingTests
{
    /// <summary>
    /// Implements ILogger through DispatchProxy and records each call as the method name and its
    /// first argument.
    /// </summary>
    private class ListLogger : DispatchProxy
    {
        public List<string> Lines = new List<string>();
        protected override object Invoke(MethodInfo method, object[] args)
        {
            Lines.Add(method.Name + ":" + args[0]);
            return null;
        }
    }

    private class Factory : ILoggerFactory
    {
        public readonly Dictionary<Type, ILogger> Made = new Dictionary<Type, ILogger>();
        /// <summary>
        /// Keeps each logger by type so the test can reach its recorded lines.
        /// </summary>
        public ILogger CreateLogger(Type type) => Made[type] = DispatchProxy.Create<ILogger, ListLogger>();
    }

    [Fact]
    public void LogManagerHandsMessagesToTheLoggerItsFactoryMade()
    {
        var factory = new Factory();
        LogManager.LoggerFactory = factory;
        try
        {
            LogManager.GetLogger(typeof(LoggingTests)).Warning("battery low");
            var lines = ((ListLogger)(object)factory.Made[typeof(LoggingTests)]).Lines;
            Assert.Equal(new[] { "Warning:battery low" }, lines);

            // With the factory cleared, messages are dropped, and the earlier logger gets no
            // second line.
            LogManager.LoggerFactory = null;
            LogManager.GetLogger(typeof(LoggingTests)).Error("dropped");
            Assert.Single(lines);
        }
        finally
        {
            // LoggerFactory is static, so it is reset even on failure to keep other tests out of
            // this factory.
            LogManager.LoggerFactory = null;
        }
    }

    [Fact]
    public void LogMessageLooksItsTextUpByNameAndCulture()
    {
        Assert.Throws<ArgumentNullException>(() => new LogMessage(null, "x", 1));
        var manager = new System.Resources.ResourceManager("Missing.Resources", typeof(LoggingTests).Assembly);
        var message = new LogMessage(manager, "Name", 7);
        Assert.Equal(7u, message.MessageId);
        // The text is only looked up when formatted, so construction with a missing resource set
        // succeeds.
        Assert.Throws<System.Resources.MissingManifestResourceException>(() => message.ToString(CultureInfo.InvariantCulture));
    }
}
