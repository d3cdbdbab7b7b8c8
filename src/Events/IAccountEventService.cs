/*
 * Declares a service that tries to emit an account event for an action.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Events
{
	public interface IAccountEventService
	{		
		void TryEmitAccountEvent(IAccount account, AccountEventAction action);
	}
}
