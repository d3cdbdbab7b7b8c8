/*
 * Holds business rules for receive-refund events that check currency, lines, card and payment
 * method; each sets args.Result.Code and returns false when the entity fails. The currency rule
 * ties the event to the purchase event named by its first line. The bank-account rule compares the
 * event's currency with that of the account it references. The card rule requires a supplier card.
 */
using Huxley.Services.API.Core;
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using SAPIAccount = VALNEVIK.Huxley.Services.API.Entities.ISAPIAccount;
using SAPICard = VALNEVIK.Huxley.Services.API.Entities.ISAPICard;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ReceiveRefundEventValidation
    {
        public static bool ValidateDebitCurrencyId(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var receiveRefundEvent = (IReceiveRefundEvent)businessObject;
            var foreignCurrencyId = receiveRefundEvent.ForeignCurrencyId;
            var purchaseEventService = companyFile.Application.CreateService<IPurchaseEventService>(companyFile);

            // Only the first line is checked; when there are no lines, the rule fails with the
            // no-lines code instead.
            var firstLine = receiveRefundEvent.Lines
                .FirstOrDefault();
            
            if (firstLine != null)
            {
                var purchaseEvent = purchaseEventService.GetItemById(firstLine.PurchaseEventId);
                if (purchaseEvent == null)
                {
                    args.Result.Code = ValidationCodes.ReceiveRefundValidationPurchaseEventNotFound;
                    return false;
                }
                // Nullable ids compare equal when both are null, so an event and a purchase event
                // that both lack a foreign currency pass; any other mismatch falls through to the
                // invalid-currency code.
                if (foreignCurrencyId == purchaseEvent.ForeignCurrencyId)
                {
                    return true;
                }
            }
            else
            {
                args.Result.Code = ValidationCodes.ReceiveRefundValidationNoLines;
                return false;
            }

            args.Result.Code = ValidationCodes.ReceiveRefundValidationInvalidForeignCurrency;
            return false;
        }

        public static bool ValidationSingleReceiveRefundEventLine(object businessObject, BusinessRuleArgs args)
        {
            // Only lines of the purchase-event line type are counted, so other line types never
            // trigger this rule; zero or one such line passes, and two or more fail.
            var referencedPurchaseEventLines = ((IReceiveRefundEvent)businessObject).Lines.OfType<IReceiveRefundForPurchaseEventLine>();
            if (referencedPurchaseEventLines != null
                && referencedPurchaseEventLines.Count() > 1)
            {
                args.Result.Code = ValidationCodes.ReceiveRefundValidationMultipleLines;
                return false;
            }

            return true;
        }

        public static bool ForeignBankAccountIsInvalid(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var dataSession = args.DataSession;
            var receiveRefundEvent = businessObject as IReceiveRefundEvent;
            // Unlike the receive-payment version, lines are not required. A missing entity,
            // account id or card id passes, as does a missing repository or account.
            if (receiveRefundEvent == null || receiveRefundEvent.AccountId == null || receiveRefundEvent.CardId == null)
            {
                return true;
            }
            var accountRepository = companyFile.RepositoryFactory.GetRepository<SAPIAccount>() as IAccountRepository;
            if (accountRepository == null)
            {
                return true;
            }
            var account = accountRepository.GetItemById((IUnitOfWork)dataSession, receiveRefundEvent.AccountId.Value);
            // Only a foreign-currency account whose currency differs from the event's fails.
            if (account == null ||
                account.ForeignCurrencyId == null ||
                account.ForeignCurrencyId == receiveRefundEvent.ForeignCurrencyId)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.ReceiveRefundValidationInvalidForeignBankAccount;
            return false;
        }

        public static bool CardIsSupplier(object entity, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var dataSession = args.DataSession;
            var receiveRefundEvent = entity as IReceiveRefundEvent;
            // The card is tested through CardIsType on the repository rather than loaded. A
            // missing CardId fails with the same supplier code as a card of another type.
            var cardRepository = companyFile.RepositoryFactory.GetRepository<SAPICard>() as ICardRepository;
            if (receiveRefundEvent.CardId == null)
            {
                args.Result.Code = ValidationCodes.TransferEventValidationInvalidSupplier;
                return false;
            }
            if (!cardRepository.CardIsType((IUnitOfWork)dataSession, receiveRefundEvent.CardId.Value, CardType.Supplier))
            {
                args.Result.Code = ValidationCodes.TransferEventValidationInvalidSupplier;
                return false;
            }

            return true;
        }

        public static bool PaymentMethodIdExists(object entity, BusinessRuleArgs args)
        {
            var receiveRefundEvent = (IReceiveRefundEvent)entity;
            // Passes when there are no banking details; fails only when details exist and their
            // PaymentMethodId names no payment method in the data session.
            if ((receiveRefundEvent.PaymentBankingDetails != null)
                && !args.Context.ItemExists<ISAPIPaymentMethodService, IPaymentMethod>(args.DataSession, receiveRefundEvent.PaymentBankingDetails.PaymentMethodId))
            {
                args.Result.Code = ValidationCodes.ReceiveRefundValidationInvalidPaymentMethodId;
                return false;
            }
            return true;
        }
    }
}
