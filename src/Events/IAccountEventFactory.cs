/*
 * Declares the create, update and delete actions for accounts and a factory that builds an account
 * event payload for a given company data file id.
 */
using VALNEVIK.Huxley.API.Entities;
using System;
using VALNEVIK.Huxley.Utilities.EventEmitter;

namespace VALNEVIK.Huxley.Services.Events
{
	public enum AccountEventAction
	{
		Create,
		Update,
		Delete
    }

    public interface IAccountEventFactory
    {
        IEvent<AccountEventPayload> CreateAccountEvent(Guid cdfId, IAccount account, AccountEventAction action);
    }
}
