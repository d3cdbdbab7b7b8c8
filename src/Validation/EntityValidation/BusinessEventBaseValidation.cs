/*
 * Static business rules for business events. Each rule takes the entity as an object plus
 * BusinessRuleArgs, and either returns true to pass or sets args.Result.Code and returns false to
 * fail. The entity is cast to IBusinessEventBase, or to IBusinessDocument in the tax check. Rules
 * that query storage cast args.CompanyFile to ISAPICompanyFile and args.DataSession to
 * IUnitOfWork, then get a repository from the company file's RepositoryFactory. The rules share no
 * state, and each reads only its arguments and those repositories.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.Validation.AspectAttributes;
using VALNEVIK.Huxley.ValidationFramework;
using ValidationFramework = VALNEVIK.Huxley.ValidationFramework;
using BusinessLayer = VALNEVIK.Huxley.BusinessLayer;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class BusinessEventBaseValidation
    {
        /// <summary>
        /// Both casts are hard casts, so a company file that is not an ISAPICompanyFile, or a
        /// repository that is not an ICurrencyRepository, throws InvalidCastException instead of
        /// failing validation.
        /// </summary>
        private static ICurrencyRepository GetCurrencyRepository(ICompanyFile companyFileArg)
        {
            return (ICurrencyRepository)((ISAPICompanyFile)companyFileArg).RepositoryFactory.GetRepository<ISAPICurrency>();
        }

        /// <summary>
        /// Requires a category when category tracking is on and the preference is set to report an
        /// error. Reversals, the listed payment-style event types, and a few line-based cases are
        /// exempt.
        /// </summary>
        [ApplyToEntity(typeof(BusinessEventBase))]
        [ApplyWhenStateNotEquals(DocumentState.Void)]
        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {            
            IBusinessEventBase businessDocument = (IBusinessEventBase)businessObject;

            // Pay-Refund has its own validation logic for categories
            // So skip this validation
            if (businessDocument is IReceivePaymentEvent ||
                businessDocument is IPayRefundEvent ||
                businessDocument is ISettleSaleReturnEvent ||
                businessDocument is IPayBillEvent ||
                businessDocument is IReceiveRefundEvent ||
                businessDocument is ISettlePurchaseReturnEvent ||
                businessDocument is IPayLiabilityEvent ||
                businessDocument is IPaySuperannuationEvent)
            {
                // These types pass here whatever the company preferences are, so this rule never
                // sets 4235 for them.
                return true;
            }

            IIntCompanyPreferences preferences = args.Context.Preferences;
            // With tracking off, or with any RequireCategory action other than DisplayError, the
            // rule passes without looking at the document.
            if (preferences.TrackCategories && preferences.RequireCategory == PreferencesUseCategoryTrackingAction.DisplayError)
            {
                // A document that already has a CategoryId passes, and so does a reversal even
                // without one.
                if (!businessDocument.CategoryId.HasValue && !businessDocument.IsReversal)
                {                    
                    if (businessDocument is ICashReceiptEvent)
                    {
                        IList<ICashReceiptEventLineBase> cashReceiptEventLines = (businessDocument as ICashReceiptEvent).Lines;

                        // If we are selecting a 'Bank Deposit' event for a contact and we hit this validation then we may skip it
                        if (cashReceiptEventLines.Count > 0) // if there are no lines yet (for any reason) then we may as well proceed with this validation as before
                        {
                            // The Count guard is needed because All returns true on an empty list;
                            // without it, a receipt with no lines would be exempted. A receipt
                            // with three bank deposit lines passes, but one bank deposit line and
                            // one other line falls through to the error.
                            if (cashReceiptEventLines.All(l => l is ICashReceiptEventBankDepositLine))
                            {
                                return true;
                            }
                        }
                    }

                    if (businessDocument is ICashPaymentEvent)
                    {
                        IList<ICashPaymentEventLineBase> cashPaymentEventLines = (businessDocument as ICashPaymentEvent).Lines;

                        // If we are selecting a 'Bank Deposit' event for a contact and we hit this validation then we may skip it
                        if (cashPaymentEventLines.Count > 0) // if there are no lines yet (for any reason) then we may as well proceed with this validation as before
                        {
                            // Same rule as for cash receipts, but the exemption applies only when
                            // every payment line is an electronic payment line.
                            if (cashPaymentEventLines.All(l => l is ICashPaymentEventElectronicPaymentLine))
                            {
                                return true;
                            }
                        }
                    }

                    // A payroll event which is not reversal does not required to have a category                    
                    var voucher = businessDocument as IEventVoucher;
                    // The as-cast yields null for non-vouchers, so only vouchers whose Origin is
                    // PayrollAu are exempted here.
                    if (voucher != null && (voucher.Origin == VoucherOrigin.PayrollAu))
                    {
                        return true;
                    }
                    // Reached only when a category is required, missing, the document is not a
                    // reversal, and none of the line or payroll exemptions applied.
                    args.Result.Code = ValidationCodes.Error_4235_MissingCategory;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An event without a ConnectedBusinessEventId passes without any repository call.
        /// </summary>
        [ApplyToEntity(typeof(BusinessEventBase))]
        public static bool ValidateConnectedEventBusinessEventExistsAndType(object businessObject, BusinessRuleArgs args)
        {
            IBusinessEventBase businessEvent = (IBusinessEventBase)businessObject;

            if (!businessEvent.ConnectedBusinessEventId.HasValue)
            {
                return true;
            }

            ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
            IUnitOfWork dataSession = (IUnitOfWork)args.DataSession;

            // The repository is given this event's own BusinessEventType, so the connected event
            // must both exist and have the same type. For example, linking to a stored event of
            // another type fails with 4245.
            if (
                ((IBusinessEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIBusinessEvent>()).IsBusinessEventOfType(
                    dataSession, businessEvent.ConnectedBusinessEventId.Value, businessEvent.BusinessEventType))
            {
                return true;
            }

            args.Result.Code = ValidationCodes.Error_4245_ConnectedBusinessEventIdMustExistAndBeOfRightType;
            return false;
        }

        /// <summary>
        /// Fails when the event named by ConnectedBusinessEventId already has reversals applied; an
        /// event with no connected id passes.
        /// </summary>
        [ApplyToEntity(typeof(BusinessEventBase))]
        public static bool ValidateOriginalConnectedBusinessEventDoesNotHaveReversals(object businessObject, BusinessRuleArgs args)
        {
            IBusinessEventBase businessEvent = (IBusinessEventBase)businessObject;

            if (!businessEvent.ConnectedBusinessEventId.HasValue)
            {
                return true;
            }

            ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
            IUnitOfWork dataSession = (IUnitOfWork)args.DataSession;

            if (
                !((IBusinessEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIBusinessEvent>()).HasReversalsApplied(
                    dataSession, businessEvent.ConnectedBusinessEventId.Value))
            {
                return true;
            }

            args.Result.Code = ValidationCodes.Error_4247_EventRecordHasReversingEvent;
            return false;
        }

        /// <summary>
        /// New events are passed before the Id comparison, so self-reference is checked only for
        /// stored events.
        /// </summary>
        [ApplyToEntity(typeof(BusinessEventBase))]
        public static bool ValidateConnectedBusinessEventIsNotItself(object businessObject, BusinessRuleArgs args)
        {
            IBusinessEventBase businessEvent = (IBusinessEventBase)businessObject;

            if (businessEvent.IsNew)
            {
                return true;
            }

            if (businessEvent.ConnectedBusinessEventId == null)
            {
                return true;
            }

            // ConnectedBusinessEventId is known to be non-null here, so the lifted comparison only
            // tests whether the connected id equals the event's own Id.
            if (businessEvent.Id != businessEvent.ConnectedBusinessEventId)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.Error_4249_ConnectedEventIdCannotBeTheSameAsTheTransaction;
            return false;
        }

        /// <summary>
        /// Mirrors the connected-event self check, but for ReversalBusinessEventId, and reports
        /// 4250.
        /// </summary>
        [ApplyToEntity(typeof(BusinessEventBase))]
        public static bool ValidateReversalBusinessEventIsNotItself(object businessObject, BusinessRuleArgs args)
        {
            IBusinessEventBase businessEvent = (IBusinessEventBase)businessObject;

            if (businessEvent.IsNew)
            {
                return true;
            }

            if (businessEvent.ReversalBusinessEventId == null)
            {
                return true;
            }

            if (businessEvent.Id != businessEvent.ReversalBusinessEventId)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.Error_4250_ReversalEventIdCannotBeTheSameAsTheTransaction;
            return false;
        }

        /// <summary>
        /// Fails only when both ConnectedBusinessEventId and ReversalBusinessEventId are set;
        /// either one alone, or neither, passes.
        /// </summary>
        [ApplyToEntity(typeof(BusinessEventBase))]
        public static bool ValidateConnectedBusinessEventIsNotBothConnectedAndReversal(object businessObject, BusinessRuleArgs args)
        {
            IBusinessEventBase businessEvent = (IBusinessEventBase)businessObject;

            if (!businessEvent.ConnectedBusinessEventId.HasValue)
            {
                return true;
            }

            if (!businessEvent.ReversalBusinessEventId.HasValue)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.Error_4246_EventRecordCannotReverseAndHaveConnectedEvent;
            return false;
        }

        /// <summary>
        /// Looks at the event being reversed, not this event. If the event named by
        /// ReversalBusinessEventId has connected events, the reversal is rejected with 4248.
        /// </summary>
        [ApplyToEntity(typeof(BusinessEventBase))]
        public static bool ValidateOriginalReversalBusinessEventDoesNotHaveConnectedEvents(object businessObject, BusinessRuleArgs args)
        {
            IBusinessEventBase businessEvent = (IBusinessEventBase)businessObject;

            if (!businessEvent.ReversalBusinessEventId.HasValue)
            {
                return true;
            }

            ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
            IUnitOfWork dataSession = (IUnitOfWork)args.DataSession;

            if (
                !((IBusinessEventRepository) companyFile.RepositoryFactory.GetRepository<ISAPIBusinessEvent>()).HasConnectedEvents(
                        dataSession, businessEvent.ReversalBusinessEventId.Value))
            {
                return true;
            }

            args.Result.Code = ValidationCodes.Error_4248_ReversalEventRecordHasConnectedEvents;
            return false;
        }

        /// <summary>
        /// Checks that ForeignCurrencyId and ForeignCurrencyCode agree with a stored currency.
        /// </summary>
        [ApplyToEntity(typeof(BusinessEventBase))]
        public static bool ValidateCurrency(object businessObject, BusinessRuleArgs args)
        {
            IBusinessEventBase businessEventBase = (IBusinessEventBase)businessObject;
            // The repository is obtained before the early exit, so the company file cast runs even
            // for events with no currency fields.
            ICurrencyRepository currencyRepository = GetCurrencyRepository(args.CompanyFile); 

            // With no id and no code, the event passes. If only CurrencyExchangeRate is set,
            // control falls through both branches below and still reaches the final return true.
            if (!businessEventBase.ForeignCurrencyId.HasValue && businessEventBase.ForeignCurrencyCode == null)
            {
                if (!businessEventBase.CurrencyExchangeRate.HasValue)
                {                
                    return true;
                }
            }

            if (businessEventBase.ForeignCurrencyId.HasValue)
            {
                ISAPICurrency currencyFromRepository = currencyRepository.GetItemById((IUnitOfWork)args.DataSession, 
                    businessEventBase.ForeignCurrencyId.Value);

                if (currencyFromRepository == null)
                {
                    args.Result.Code = ValidationCodes.Error_3126_InvalidForeignCurrencyId;
                    return false;
                }
                // Codes are compared with string inequality, which is ordinal and case-sensitive.
                // For example, if id 5 is stored with code "EUR", an event carrying id 5 and code
                // "USD" or "eur" fails with 3127, and so does one with id 5 and a null code.
                if (currencyFromRepository.Code != businessEventBase.ForeignCurrencyCode)
                {
                    args.Result.Code = ValidationCodes.Error_3127_InvalidForeignCurrencyCode;
                    return false;
                }   
            }
            else if (businessEventBase.ForeignCurrencyCode != null)
            {
                    // A code supplied without an id is rejected with the same code as a mismatch.
                    args.Result.Code = ValidationCodes.Error_3127_InvalidForeignCurrencyCode;
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Fails for any stored event whose journal transaction has a reconciled line item; there
        /// is no warning-only outcome, since the result is false with code 4244.
        /// </summary>
        [ApplyToEntity(typeof(BusinessEventBase))]
        public static bool ValidateBankReconciliationChangeWarning(object businessObject, BusinessRuleArgs args)
        {
            ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
            IBusinessEventBase businessEvent = (IBusinessEventBase) businessObject;

            // IsNew short-circuits the condition, so the journal repository is queried only for
            // events that already exist.
            if (!businessEvent.IsNew &&
                ((IJournalTransactionRepository) companyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>()).
                    JournalTransactionHasReconciledLineItemByBusinessEventId((IUnitOfWork) args.DataSession, businessEvent.Id))
            {
                args.Result.Code = ValidationCodes.Error_4244_ChangingTransactionCategoryWillUndoReconciledJournalEntry;
                return false;
            }

            return true;
        }

        [ApplyToEntity(typeof(BusinessEventBase))]
        public static bool ValidationTaxRateForForeignCurrency(object businessObject, BusinessRuleArgs args)
        {
            // The as-cast means entities that are not an IBusinessDocument pass, as do documents
            // without a ForeignCurrencyId.
            var businessDocument = businessObject as IBusinessDocument;
            if (businessDocument == null || !businessDocument.ForeignCurrencyId.HasValue)
                return true;

            IEnumerable<ITaxTransaction> taxTransactions;
            switch (businessDocument)
            {
                case IPurchaseEvent purchase:
                    // For purchases, sales and their orders, OfType keeps only IFinancialLineBase
                    // lines, so other line kinds contribute no tax transactions.
                    taxTransactions = purchase.Lines
                        .OfType<IFinancialLineBase>()
                        .Select(a => a.TaxTransaction);
                    break;
                case IPurchaseOrder purchaseOrder:
                    taxTransactions = purchaseOrder.Lines
                        .OfType<IFinancialLineBase>()
                        .Select(a => a.TaxTransaction);
                    break;
                case ISaleEvent saleEvent:
                    taxTransactions = saleEvent.Lines
                        .OfType<IFinancialLineBase>()
                        .Select(a => a.TaxTransaction);
                    break;
                case ISaleOrder saleOrder:
                    taxTransactions = saleOrder.Lines
                        .OfType<IFinancialLineBase>()
                        .Select(a => a.TaxTransaction);
                    break;
                // Cash payment, cash receipt and general accounting lines are all projected
                // directly to their TaxTransaction, with no line-type filter.
                case ICashPaymentEvent cashPayment:
                    taxTransactions = cashPayment.Lines
                        .Select(a => a.TaxTransaction);
                    break;
                case ICashReceiptEvent cashReceipt:
                    taxTransactions = cashReceipt.Lines
                        .Select(a => a.TaxTransaction);
                    break;
                case IGeneralAccountingEvent generalAccountingEvent:
                    taxTransactions = generalAccountingEvent.Lines
                        .Select(a => a.TaxTransaction);
                    break;
                // Document types not listed above pass without any tax check.
                default:
                    return true;
            }

            // The LINQ projections are deferred and run only in this loop, which stops at the
            // first tax code that is not allowed for foreign transactions.
            foreach (var tax in taxTransactions)
            {
                if (tax == null)
                    continue;
                var taxCode = args.Context
                    .GetObjectById<IIntTaxCodeService, ITaxCode>(args.DataSession, tax.TaxCodeId);
                // Lines without a tax transaction, and tax code ids that do not resolve to a tax
                // code, are skipped rather than failed.
                if (taxCode != null && !TaxCodeCalculationMethod.AllowedForForeignTransaction(taxCode.CalculationMethod))
                {
                    args.Result.Code = ValidationCodes.Error_4268_Invalid_Tax_Code_For_Foreign_Trans;
                    return false; 
                }
            }

            return true;
        }
    }
}
