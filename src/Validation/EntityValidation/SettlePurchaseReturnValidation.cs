/*
 * Rules that compare a settle-purchase-return event, or one of its lines, with the purchases it
 * refers to. Each lookup uses an IPurchaseEventService created from the company file. A purchase
 * that cannot be found makes the rule pass, so these rules judge only currency and amount, not
 * existence. Currency rules compare nullable foreign currency ids. The amount rule compares a
 * line's amount with the purchase's amount.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SettlePurchaseReturnValidation
    {
        public static bool ValidateDebitCurrencyId(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var settle = (ISettlePurchaseReturnEvent)businessObject;
            var purchaseService = companyFile.Application.CreateService<IPurchaseEventService>(companyFile);
            // A null PurchaseEventId is looked up as id 0.
            var purchase = purchaseService.GetItemById(settle.PurchaseEventId ?? 0);
            // Comparing int? values, two nulls count as equal, while null against a value does
            // not, so a foreign-currency event against a local-currency purchase fails.
            if (purchase == null || settle.ForeignCurrencyId == purchase.ForeignCurrencyId)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.DebitCurrencyIdNotMatchToTheLineCurrencyId;
            return false;
        }

        public static bool ValidatePurchaseCurrencyIds(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var settlePurchaseReturnEvent = (ISettlePurchaseReturnEvent)businessObject;
            // All stops at the first failing line, so the result code comes from that line; lines
            // of other types are ignored, and an event with no matching lines passes.
            return settlePurchaseReturnEvent.Lines
                .OfType<ISettlePurchaseReturnToPurchaseEventLine>()
                .All(line => ValidateLineCurrencyId(settlePurchaseReturnEvent.ForeignCurrencyId, line.PurchaseEventId, companyFile, args));
        }
        
        private static bool ValidateLineCurrencyId(int? eventCurrencyId, int purchaseEventId, VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile companyFile, BusinessRuleArgs args)
        {
            // A new service is created for every line checked.
            var purchaseService = companyFile.Application.CreateService<IPurchaseEventService>(companyFile);
            var purchase = purchaseService.GetItemById(purchaseEventId);
            if (purchase == null || eventCurrencyId == purchase.ForeignCurrencyId)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.PurchaseLineCurrencyIdNotMatchToTheEventCurrencyId;
            return false;
        }

        public static bool ValidationAmountCantBeGreaterThanPurchaseAmount(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var settle = (ISettlePurchaseReturnToPurchaseEventLine)businessObject;
            var purchaseService = companyFile.Application.CreateService<IPurchaseEventService>(companyFile);
            var purchase = purchaseService.GetItemById(settle.PurchaseEventId);
            // Equal amounts pass: a settled amount of 100 against a purchase of 100 passes, while
            // 100.01 fails.
            if (purchase == null || settle.Amount.Value <= purchase.Amount.Value)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.ApplyToTransactionGreaterThanPurchaseAmount;
            return false;
        }
    }
}
