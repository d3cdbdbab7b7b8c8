using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class JournalLineValidation
	{
		/// <summary>
		/// Determines whether a journal line has an existing account identifier
		/// </summary>
		/// <param name="businessObject">The business entity.</param>
		/// <param name="args">The business rule argument.</param>
		public static bool ValidationAccountExists(object businessObject, BusinessRuleArgs args)
		{
			var line = businessObject as IJournalLine;
			if (line != null)
			{
				// The lookup runs only when an id is present. A missing id and an unknown id both
				// fail with the same code.
				var account = line.AccountId.HasValue ? args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, line.AccountId.Value) : null;
				if (!line.AccountId.HasValue || account == null)
				{
					args.Result.Code = ValidationCodes.LineNotLinkedToAnAccount;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Determines whether a journal line has a postable account
		/// </summary>
		/// <param name="businessObject">The business entity.</param>
		/// <param name="args">The business rule argument.</param>
		public static bool ValidationAccountIsPostable(object businessObject, BusinessRuleArgs args)
		{
			// Same check as ValidationAccountExists, but it also requires the account to be
			// postable and reports a different code. Objects that aren't journal lines pass.
			var line = businessObject as IJournalLine;
			if (line != null)
			{
				var account = line.AccountId.HasValue ? args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, line.AccountId.Value) : null;
				if (!line.AccountId.HasValue || account == null || !account.IsPostable)
				{
					args.Result.Code = ValidationCodes.LineNotLinkedToAPostableAccount;
					return false;
				}
			}
			return true;
		}
	}
}
