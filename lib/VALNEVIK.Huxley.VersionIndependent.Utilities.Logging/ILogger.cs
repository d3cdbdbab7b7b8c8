/*
 * Logging calls: Log takes a level and format arguments, and LogException takes a level and an
 * exception. The other six methods name their level in the method itself.
 */
using System;

namespace VALNEVIK.Huxley.VersionIndependent.Utilities.Logging
{
    public interface ILogger
    {
        void Log(LogLevel level, string message, params object[] args);
        void LogException(LogLevel level, string message, Exception exception);
        void Debug(string message, params object[] args);
        void Information(string message, params object[] args);
        void Warning(string message, params object[] args);
        void Error(string message, params object[] args);
        void ErrorException(string message, Exception exception);
        void WarningException(string message, Exception exception);
    }
}
