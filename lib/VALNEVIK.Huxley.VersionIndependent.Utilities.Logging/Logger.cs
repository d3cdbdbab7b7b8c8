/*
 * Every method ends in Log, which writes one line to Trace.WriteLine: local timestamp, level,
 * logger name and text. The exception methods pass the exception in as part of that text.
 */
using System;
using System.Globalization;

namespace VALNEVIK.Huxley.VersionIndependent.Utilities.Logging
{
    /// <summary>
    /// A named logger that writes its messages to System.Diagnostics.Trace.
    /// </summary>
    public class Logger : ILogger
    {
        public Logger(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void Log(LogLevel level, string message, params object[] args)
        {
            // Without args the message is written as is, so its braces need no escaping. With
            // args, mismatched placeholders throw FormatException.
            var text = args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args);
            System.Diagnostics.Trace.WriteLine(string.Format("{0} {1} {2}: {3}", DateTime.Now.ToString("o"), level, Name, text));
        }

        public void LogException(LogLevel level, string message, Exception exception)
        {
            // Message and exception are arguments here, so braces in the message are not parsed,
            // and the exception shows by its ToString.
            Log(level, "{0} {1}", message, exception);
        }

        public void Debug(string message, params object[] args)
        {
            Log(LogLevel.Debug, message, args);
        }

        public void Information(string message, params object[] args)
        {
            Log(LogLevel.Info, message, args);
        }

        public void Warning(string message, params object[] args)
        {
            Log(LogLevel.Warn, message, args);
        }

        public void Error(string message, params object[] args)
        {
            Log(LogLevel.Error, message, args);
        }

        public void ErrorException(string message, Exception exception)
        {
            LogException(LogLevel.Error, message, exception);
        }

        public void WarningException(string message, Exception exception)
        {
            LogException(LogLevel.Warn, message, exception);
        }
    }
}
