/*
 * Static business rules for a cash payment event. Each rule takes the event as a plain object plus
 * BusinessRuleArgs, and returns true to pass. On failure it returns false after writing a
 * validation code, and sometimes message parameters, into args.Result. Several rules behave
 * differently when the pay-from account is the company's uncategorised expenses default account,
 * read from args.Context.DefaultAccounts. Card-type checks ask the card repository resolved from
 * the company file, and load the card through args.Context only to report its type. The rules
 * share no state, so they can run in any order.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core;

    public static class CashPaymentEventValidation
    {
        /// <summary>
        /// Uses an 'as' cast, so the result is null if the repository registered for ISAPICard does
        /// not implement ICardRepository.
        /// </summary>
        private static ICardRepository GetCardRepository(ISAPICompanyFile companyFile)
        {
            return companyFile.RepositoryFactory.GetRepository<ISAPICard>() as ICardRepository;
        }

        public static bool ValidationCardValid(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile) args.CompanyFile;
            var cashPaymentEvent = (ICashPaymentEvent) businessObject;
            // SingleOrDefault yields null when no uncategorised expenses setting exists and throws
            // when there is more than one.
            var defaultAccount =
                args.Context.DefaultAccounts.Where(a => a.SettingType == DefaultAccountSettingType.UncategorisedExpenses).SingleOrDefault();
            // The card rule only applies when the pay-from account is the uncategorised expenses
            // account; any other account, or no default, passes.
            if (defaultAccount != null && defaultAccount.AccountId == cashPaymentEvent.AccountId)
            {
                if (cashPaymentEvent.CardId.HasValue)
                {
                    var dataSession = args.DataSession as IUnitOfWork;
                    var cardId = cashPaymentEvent.CardId.Value;
                    // The repository is queried once per allowed type; a wage employee or supplier
                    // card skips the failure branch.
                    if (!GetCardRepository(companyFile).CardIsType(dataSession, cardId, CardType.WageEmployee) &&
                        !GetCardRepository(companyFile).CardIsType(dataSession, cardId, CardType.Supplier))
                    {
                        // The card is loaded only to put its type into the message; a card id that
                        // no longer resolves passes the rule.
                        var card = args.Context.GetObjectById<ISAPICardService, ICard>(dataSession, cardId);
                        if (card == null) return true;
                        args.Result.Code = ValidationCodes.CPE_CardTypeInvalidForAccount;
                        args.Result.Parameters = new object[] { card.Type };
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the same test as ValidationCardValid: uncategorised account, card present, card
        /// neither wage employee nor supplier. It differs only in returning the early pass first
        /// and in reporting the EDCP code.
        /// </summary>
        public static bool ValidationAccountValidForCard(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var cashPaymentEvent = (ICashPaymentEvent)businessObject;
            var defaultAccount =
                args.Context.DefaultAccounts.Where(a => a.SettingType == DefaultAccountSettingType.UncategorisedExpenses).SingleOrDefault();
            if (defaultAccount != null && defaultAccount.AccountId == cashPaymentEvent.AccountId)
            {
                if (cashPaymentEvent.CardId.HasValue)
                {
                    var dataSession = args.DataSession as IUnitOfWork;
                    var cardId = cashPaymentEvent.CardId.Value;
                    // Short-circuits: if the card is a wage employee, the supplier lookup is not
                    // made.
                    if (GetCardRepository(companyFile).CardIsType(dataSession, cardId, CardType.WageEmployee) ||
                        GetCardRepository(companyFile).CardIsType(dataSession, cardId, CardType.Supplier))
                        return true;

                    var card = args.Context.GetObjectById<ISAPICardService, ICard>(dataSession, cardId);
                    if (card == null) return true;
                    args.Result.Code = ValidationCodes.EDCP_CardTypeInvalidForAccount;
                    args.Result.Parameters = new object[] { card.Type };
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Either all lines of the event are electronic payment lines or none of them are
        /// </summary>
        public static bool ValidationElectronicCashPaymentEventLines(object businessObject, BusinessRuleArgs args)
        {
            var cashEventPayment = (ICashPaymentEvent)businessObject;
            if (!AllorNoElectronicPaymentLines(cashEventPayment.Lines))
            {
                args.Result.Code = ValidationCodes.ECP_ElectonicCashPaymentEvent;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts lines whose runtime type is exactly CashPaymentEventElectronicPaymentLine, so
        /// subclasses are not counted. For example, 3 lines with 1 electronic gives 1, which is
        /// neither 3 nor 0, so the result is false. An empty sequence gives 0 == 0 and passes. The
        /// sequence is enumerated twice, once by Count and once by the loop.
        /// </summary>
        private static bool AllorNoElectronicPaymentLines(System.Collections.Generic.IEnumerable<ICashPaymentEventLineBase> cashEventLines)
        {
            int electronicLines = 0;
            int dataLines = cashEventLines.Count();
            foreach (var line in cashEventLines)
            {
                if(line.GetType() == typeof(CashPaymentEventElectronicPaymentLine))
                    electronicLines +=1;
            }
            return (electronicLines == dataLines || electronicLines == 0);
        }

        /// <summary>
        /// Cash Payment Event with Payment Lines must have a Statement (Tagged as Text01)
        /// </summary>
        public static bool ValidationStatementProvided(object businessObject, BusinessRuleArgs args)
        {
            var cashPaymentEvent = (ICashPaymentEvent)businessObject;
            // A statement is required when the pay-from account is the uncategorised default or
            // when any line is electronic. OfType here also matches subclasses, unlike the exact
            // type check above.
            var defaultAccount =
                args.Context.DefaultAccounts.Where(a => a.SettingType == DefaultAccountSettingType.UncategorisedExpenses).SingleOrDefault();
            //Default first if so batch payment languague does not need to be check/parsed/localised
            if ((defaultAccount != null && cashPaymentEvent.AccountId == defaultAccount.AccountId) ||
                cashPaymentEvent.Lines.OfType<CashPaymentEventElectronicPaymentLine>().Count() > 0)
            {
                // IsNullOrEmpty treats a whitespace-only statement as provided.
                if (string.IsNullOrEmpty(cashPaymentEvent.Text01))
                {
                    args.Result.Code = ValidationCodes.ECP_StatementRequired;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only events with at least one electronic payment line are checked; all others pass.
        /// </summary>
        public static bool ValidationElectronicPaymentPayFromAccount(object businessObject, BusinessRuleArgs args)
        {
            var cashPaymentEvent = (ICashPaymentEvent)businessObject;
            if (cashPaymentEvent.Lines.OfType<CashPaymentEventElectronicPaymentLine>().Count() > 0)
            {
                var defaultAccount =
                     args.Context.DefaultAccounts.Where(a => a.SettingType == DefaultAccountSettingType.UncategorisedExpenses).SingleOrDefault();
                //Default first if so batch payment languague does not need to be check/parsed/localised
                if (cashPaymentEvent.AccountId != null && defaultAccount != null && defaultAccount.AccountId == cashPaymentEvent.AccountId)
                {
                    args.Result.Code = ValidationCodes.ECP_PayFromAccountCantBeUncategorised;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidationAccountIsNotNull(object businessObject, BusinessRuleArgs args)
        {
            var cashPaymentEvent = (ICashPaymentEvent)businessObject;
            // Fails only when the event has no pay-from account id.
            if (!cashPaymentEvent.AccountId.HasValue)
            {
                args.Result.Code = ValidationCodes.CPE_ElectronicEventMusBeSaved;
                return false;
            }
            return true;
        }
        public static bool ValidationDateOccurredIs13PeriodChanged(object businessObject, BusinessRuleArgs args)
        {
            // The property name is taken from the lambda expression and passed to the dirty check
            // below.
            var property = ObjectDescriber.GetName((ICashPaymentEvent b) => b.DateOccurredIs13Period);
            // Fails whenever the 13-period flag is marked dirty, whatever its new value. The cast
            // requires the object to implement ISAPICashPaymentEvent.
            if (((ISAPICashPaymentEvent)businessObject).IsPropertyDirty(property))
            {
                args.Result.Code = ValidationCodes.CPE_13PeriodChanged;
                return false;
            }
            return true;
        }

        public static bool ValidationAtoEFTCode(object businessObject, BusinessRuleArgs args)
        {
            ICashPaymentEvent cashPaymentEvent = (ICashPaymentEvent) businessObject;

            // Delegates to the shared ATO EFT check, passing Text01 as the code together with the
            // card and account. This rule's own failure code is passed along for the shared check
            // to report.
            return AtoEftCodeValidation.IsAtoEftCodeValid(cashPaymentEvent.Text01, cashPaymentEvent.CardId, cashPaymentEvent.AccountId, args,
                ValidationCodes.CPE_AtoCashPaymentEventEftCodeInvalid);
        }
        
        /// <summary>
        /// validate that when payment has TP reportable property the transaction card is a supplier card
        /// </summary>
        public static bool ValidationTaxReportableValid(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var cashPaymentEvent = (ICashPaymentEvent)businessObject;
            // Comparing with true lets a false or absent flag pass without any card lookup.
            if (cashPaymentEvent.TaxablePaymentsReporting == true)
            {
                if (cashPaymentEvent.CardId.HasValue)
                {
                    var dataSession = args.DataSession as IUnitOfWork;
                    var cardId = cashPaymentEvent.CardId.Value;
                    var card = args.Context.GetObjectById<ISAPICardService, ICard>(dataSession, cardId);
                    // A loaded card must be a supplier; its actual type is reported when it is
                    // not.
                    if (card != null)
                    {
                        if (card.Type != CardType.Supplier)
                        {
                            args.Result.Code = ValidationCodes.CPE_TaxablePaymentsReportingOnly;
                            args.Result.Parameters = new object[] { card.Type };
                            return false;
                        }
                        return true;
                    }
                }
                // Reached when the flag is set but there is no card id or the card cannot be
                // loaded.
                args.Result.Code = ValidationCodes.CPE_TaxablePaymentsReportingIsDisabled;
                return false;
            }
            return true;
        }
    }
}
