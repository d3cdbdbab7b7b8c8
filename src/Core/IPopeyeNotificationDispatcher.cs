/*
 * Declares a dispatcher that runs an asynchronous notification task, with a logger supplied by the
 * caller.
 */
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using System;
using System.Threading.Tasks;

namespace VALNEVIK.Huxley.Services.Core
{
	public interface IPopeyeNotificationDispatcher
	{
		void Dispatch(Func<Task> task,ILogger logger);
	}
}
