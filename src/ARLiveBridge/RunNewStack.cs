/*
 * Calls a public static method, found by name, on a type that is resolved from its
 * assembly-qualified name on every call, and casts the result to T. It writes debug log lines
 * before the call and after it, the second even when the call fails.
 */
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.Huxley.Services.ARLiveBridge;

public static class RunNewStack
{
	private static readonly ILogger Logger = LogManager.GetCurrentClassLogger(null);

	public static T Execute<T>(string methodName, params object[] parameters) where T : class
	{
		MethodInfo method = Type.GetType("VALNEVIK.ARLive.ServiceBridge.ServiceBridge, VALNEVIK.ARLive.ServiceBridge", throwOnError: true).GetMethod(methodName, BindingFlags.Static | BindingFlags.Public);
		if (method == null)
		{
			throw new InvalidOperationException($"Can't find {methodName} method to invoke.");
		}
		Logger.Log(LogLevel.Debug, "Calling New Stack {0} for {1}", new object[2] { methodName, typeof(T) });
		try
		{
			// A null result passes through the cast, but a non-null result that is not a T throws
			// InvalidCastException.
			return (T)method.Invoke(null, parameters);
		}
		catch (TargetInvocationException ex)
		{
			if (ex.InnerException != null)
			{
				// Reflection wraps the target's exception, so this rethrows the target's own
				// exception with its original stack trace; the bare throw runs only when there is
				// no inner exception.
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
			}
			throw;
		}
		finally
		{
			Logger.Log(LogLevel.Debug, "Completed New Stack {0} for {1}", new object[2] { methodName, typeof(T) });
		}
	}
}
