/*
 * Hands out a new Logger on every call, named by a given name or type. Without a type, the name is
 * the calling method's class, or Huxley when that is unknown.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace VALNEVIK.Huxley.VersionIndependent.Utilities.Logging
{
    public static class LogManager
    {
        /// <summary>
        /// NoInlining keeps this method in its own stack frame, so frame 1 is truly the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILogger GetCurrentClassLogger()
        {
            var type = new StackFrame(1, false).GetMethod()?.DeclaringType;
            return new Logger(type?.FullName ?? "Huxley");
        }

        /// <summary>
        /// A logger named after loggerType, or after the calling class when loggerType is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILogger GetCurrentClassLogger(Type loggerType)
        {
            var type = loggerType ?? new StackFrame(1, false).GetMethod()?.DeclaringType;
            return new Logger(type?.FullName ?? "Huxley");
        }

        public static ILogger GetLogger(string name)
        {
            return new Logger(name);
        }
    }
}
