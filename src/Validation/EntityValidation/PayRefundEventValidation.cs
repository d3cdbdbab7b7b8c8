/*
 * Business rules for pay-refund events, each taking the event and a BusinessRuleArgs and either
 * returning true to pass or setting args.Result.Code and returning false to fail. The card and
 * account checks read through the company file's repository factory and pass args.DataSession as
 * the unit of work, so their reads share the caller's session.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class PayRefundEventValidation
	{
		/// <summary>
		/// A missing CardId and a card of any type other than Customer both fail with the same
		/// code.
		/// </summary>
		public static bool CardIsCustomer(object entity, BusinessRuleArgs args)
		{
			var cf = (ISAPICompanyFile)args.CompanyFile;
			var uow = args.DataSession;
			var payRefundEvent = entity as IPayRefundEvent;
			var cardRep = cf.RepositoryFactory.GetRepository<ISAPICard>() as ICardRepository;

			if (!payRefundEvent.CardId.HasValue)
			{
				args.Result.Code = ValidationCodes.PayRefundCardMustBeACustomer;
				return false;
			}

			if (!cardRep.CardIsType((IUnitOfWork)uow, payRefundEvent.CardId.Value, CardType.Customer))
			{
				args.Result.Code = ValidationCodes.PayRefundCardMustBeACustomer;
				return false;
			}

			return true;
		}

		public static bool ValidationOnePayRefundForSaleEventLine(object businessObject, BusinessRuleArgs args)
		{
			// Only more than one line fails, so an event with zero lines passes.
			if (((IPayRefundEvent)businessObject).Lines.Count > 1)
			{
				args.Result.Code = ValidationCodes.PayRefundForSaleLineCountMustEqualOne;
				return false;
			}
			return true;
		}

		public static bool ForeignBankAccountIsInvalid(object businessObject, BusinessRuleArgs args)
		{
			var cf = (ISAPICompanyFile)args.CompanyFile;
			var uow = args.DataSession;
			var payRefundEvent = businessObject as IPayRefundEvent;

			// The rule passes whenever the check cannot be made: there is no event, no account or
			// card id, the repository is not an IAccountRepository, or the account is not found.
			if (payRefundEvent == null ||
				!payRefundEvent.AccountId.HasValue ||
				!payRefundEvent.CardId.HasValue)
			{
				return true;
			}

			var accountRep = cf.RepositoryFactory.GetRepository<ISAPIAccount>() as IAccountRepository;
			if (accountRep == null)
			{
				return true;
			}

			var account = accountRep.GetItemById((IUnitOfWork)uow, payRefundEvent.AccountId.Value);
			// An account without a foreign currency passes. An account with one fails unless the
			// event's ForeignCurrencyId is equal to it.
			if (account == null || account.ForeignCurrencyId == null || account.ForeignCurrencyId == payRefundEvent.ForeignCurrencyId)
			{
				return true;
			}
			args.Result.Code = ValidationCodes.AccountCurrencyNoValid;
			return false;
		}
	}
}
