/*
 * Checks and cleans up the deletion of payment methods, and looks payment methods up by
 * description. The delete validation asks other services whether the method's Id is used by cash
 * receipt or receive-payment events (a warning), by cards (an error) or as the company's default
 * customer or supplier payment method (an error). The before-delete hook clears that Id from
 * cards, from company settings and from cash receipt templates. Each service it depends on is
 * created when needed from the company file's application. Lookups either use the caller's data
 * session or open a summary session of their own.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    ///     Exposes functionality to work with Payment Methods.
    /// </summary>
    [RegisterProfiledType(typeof(IPaymentMethodService), ProductCode.Automation, ComplianceRegion.Generic)]
    [EndpointContract(typeof (IIntPaymentMethodService))]
    public class PaymentMethodService : BusinessObjectService<IPaymentMethod, ISAPIPaymentMethod>, ISAPIPaymentMethodService
    {
        /// <summary>
        ///     Initialises a new instance of the PaymentMethodService class.
        /// </summary>
        /// <param name="cf">An ICompanyFile instance used to execute services.</param>
        public PaymentMethodService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        ///     Performs validation required for the deletion of the provided entity.
        ///     Returns a list of IValidationResults containing all issues that need to be addressed before the delete can occur.
        /// </summary>
        /// <param name="ds">The Data Session.</param>
        /// <param name="itemToDelete">The entity to perform validation for.</param>
        /// <returns>An list of validation results containing any delete validation errors encountered.</returns>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IPaymentMethod itemToDelete)
        {
            // Each check below adds at most one result, so an empty list means none of the three
            // kinds of use was found.
            var results = new List<IValidationResult>();

            // Use by transactions gives only a Warning, while the card and default checks below
            // give an Error.
            if (IsPaymentMethodUsedByTransaction(ds, itemToDelete.Id))
            {
                results.Add(new ValidationResult
                                {
                                    BusinessObject = itemToDelete,
                                    Code = ValidationCodes.PaymentMethodUsedByTransaction,
                                    Severity = Severity.Warning
                                });
            }

            // The card check and the cleanup both use the same card lookup,
            // GetCardByPaymentMethodId.
            if (IsPaymentMethodUsedByCard(ds, itemToDelete.Id))
            {
                results.Add(new ValidationResult
                                {
                                    BusinessObject = itemToDelete,
                                    Code = ValidationCodes.PaymentMethodUsedByCard,
                                    Severity = Severity.Error
                                });
            }

            // The default check gets no data session because it reads the company settings through
            // the settings service.
            if (IsPaymentMethodUsedAsDefault(itemToDelete.Id))
            {
                results.Add(new ValidationResult
                                {
                                    BusinessObject = itemToDelete,
                                    Code = ValidationCodes.PaymentMethodUsedAsDefault,
                                    Severity = Severity.Error
                                });
            }

            // The checks do not depend on each other, so a method used in several places returns
            // up to three results.
            return results;
        }

        /// <summary>
        /// For the provided item, remove Payment Method related data from Customer records, 
        /// Card records, Templates and Preferences
        /// </summary>
        /// <param name="ds">The Data Session.</param>
        /// <param name="itemToDelete">The Payment Method item whose Id will be used to remove related data.</param>
        protected override void OnBeforeItemDelete(IDataSession ds, IPaymentMethod itemToDelete)
        {
            // Each step clears one kind of reference. The preferences step works through the
            // settings service and gets no data session.
            RemoveCardPaymentDetails(ds, itemToDelete);
            RemovePreferences(itemToDelete);
            RemoveTemplatePaymentDetails(ds, itemToDelete);
        }

        private void RemoveCardPaymentDetails(IDataSession ds, IPaymentMethod itemToDelete)
        {
            // This asks for ISAPICardService directly and does not check for null, unlike
            // IsPaymentMethodUsedByCard, which casts with as and treats null as unused.
            var cardService = CompanyFile.Application.CreateService<ISAPICardService>(CompanyFile);
            var cards = cardService.GetCardByPaymentMethodId(ds, itemToDelete.Id);
            foreach (var card in cards)
            {
                // Employee cards are cast to ICustomer and their PaymentDetails method Id is set
                // to 0. Supplier cards have their RefundDetails method Id set to 0.
                switch (card.Type)
                {
                    case CardType.Employee:
                        ((ICustomer)card).PaymentDetails.PaymentMethodId = 0;
                        break;

                    case CardType.Supplier:
                        ((ISupplier)card).RefundDetails.PaymentMethodId = 0;
                        break;

                    default:
                        // Any other card type that references the method throws and ends the loop.
                        // Cards handled earlier in the loop have already been passed to UpdateItem
                        // by then.
                        throw new HuxleyDataException(ExceptionCodes.CardPaymentDetailsButNotEmployeeOrSupplier, "Card with payment details but not Employee/Supplier", card.Id);
                }

                // Each card is saved on its own through UpdateItem, which is not given the data
                // session.
                cardService.UpdateItem(card);
            }
        }

        /// <summary>
        /// Remove Payment Method Description used in Supplier and Customer Cards Default If remove’ed.
        /// </summary>
        private void RemovePreferences(IPaymentMethod itemToDelete)
        {
             // If no settings service is returned, the default preferences are left as they are.
             var settingsService = CompanyFile.Application.CreateService<ICompanySettingsService>(CompanyFile);
            if (settingsService != null)
            {
                var settings = (IIntCompanySettings)settingsService.GetSettings();
                // The two defaults are checked separately. If both the customer and supplier
                // defaults are 5, deleting method 5 clears both to null.
                if (settings.DefaultCustomerPaymentMethodRecordId == itemToDelete.Id)
                {
                    settings.DefaultCustomerPaymentMethodRecordId = null;
                }
                if (settings.DefaultSupplierPaymentMethodRecordId == itemToDelete.Id)
                {
                    settings.DefaultSupplierPaymentMethodRecordId = null;
                }
                // Settings are written back even when neither default matched.
                settingsService.SetSettings(settings);
            }
        }

        /// <summary>
        /// Remove Payment Method description used in payment templates for default settings.
        /// </summary>
        private void RemoveTemplatePaymentDetails(IDataSession ds, IPaymentMethod itemToDelete)
        {
            // The as cast gives null when the created service does not implement the ISAPI
            // interface, and then no templates are changed.
            var cashReceiptEventTemplateService = CompanyFile.Application.CreateService<ICashReceiptEventTemplateService>(CompanyFile) as ISAPICashReceiptEventTemplateService;
            if (cashReceiptEventTemplateService != null)
            {
                var cashReceiptEvents = cashReceiptEventTemplateService.GetCashReceiptEventTemplatesByPaymentMethodId(ds, itemToDelete.Id);

                foreach (var cashReceiptEvent in cashReceiptEvents)
                {
                    // Templates without banking details are skipped and not saved.
                    if (cashReceiptEvent.PaymentBankingDetails != null)
                    {
                        // The Id is zeroed on the details object before the template lets go of
                        // it. The template is then saved in the same session, passing false.
                        cashReceiptEvent.PaymentBankingDetails.PaymentMethodId = 0;
                        cashReceiptEvent.PaymentBankingDetails = null;
                        cashReceiptEventTemplateService.UpdateItem(ds, cashReceiptEvent, false);
                    }
                }
            }
        }

        private bool IsPaymentMethodUsedByCard(IDataSession ds, int paymentMethodId)
        {
            // A missing or non-ISAPI card service makes the method count as not used by any card.
            var cardService = CompanyFile.Application.CreateService<ICardService>(CompanyFile) as ISAPICardService;
            if (cardService == null)
            {
                return false;
            }

            var cards = cardService.GetCardByPaymentMethodId(ds, paymentMethodId);
            // Count() walks the whole sequence, even though any single card is enough.
            return cards.Count() > 0;
        }

        private bool IsPaymentMethodUsedAsDefault(int paymentMethodId)
        {
            var settingsService = CompanyFile.Application.CreateService<ICompanySettingsService>(CompanyFile);
            if (settingsService == null)
            {
                return false;
            }

            var settings = (IIntCompanySettings)settingsService.GetSettings();
            // HasValue keeps an unset default from counting as a match. Both defaults are checked,
            // and a match on either one is enough.
            if (settings.DefaultCustomerPaymentMethodRecordId.HasValue && settings.DefaultCustomerPaymentMethodRecordId.Value == paymentMethodId)
            {
                return true;
            }

            if (settings.DefaultSupplierPaymentMethodRecordId.HasValue && settings.DefaultSupplierPaymentMethodRecordId.Value == paymentMethodId)
            {
                return true;
            }

            return false;
        }

        private bool IsPaymentMethodUsedByTransaction(IDataSession ds, int paymentMethodId)
        {
            // A match on cash receipt events returns at once, so the receive-payment service is
            // only created when no cash receipt refers to the method.
            var cashReceiptEventService = CompanyFile.Application.CreateService<ICashReceiptService>(CompanyFile) as ISAPICashReceiptEventService;
            if (cashReceiptEventService != null && cashReceiptEventService.GetCashReceiptEventByPaymentMethodId(ds, paymentMethodId).Count() > 0)
            {
                return true;
            }

            var receivePaymentEventService = CompanyFile.Application.CreateService<IReceivePaymentEventService>(CompanyFile) as ISAPIReceivePaymentEventService;
            // A missing service on either check counts as no use, not as a failure.
            if (receivePaymentEventService != null && receivePaymentEventService.HasEventsReferencePaymentMethodId(ds, paymentMethodId))
            {
                return true;
            }

            return false;
        }

        private IEnumerable<IPaymentMethod> GetAllPaymentMethods(IUnitOfWork ds)
        {
            // Reads every payment method in the given unit of work. Callers filter or list the
            // results in memory.
            return Repository.GetAllItemsE(ds);
        }

        /// <summary>
        /// Gets the payment method by description.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <returns>The Payment Method</returns>
        public IPaymentMethod GetPaymentMethodByDescription(string description)
        {
            // A null or empty description returns null without opening a session. A description of
            // only spaces is passed on to the overload.
            if (!string.IsNullOrEmpty(description))
            {
                // The summary session is disposed when the using block ends, after the lookup has
                // returned its single item.
                using (var ds = CompanyFile.GetSummaryDataSession(true))
                {
                    return GetPaymentMethodByDescription((IDataSession)ds, description);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the payment method by description.
        /// </summary>
        /// <param name="dataSession">The data session.</param>
        /// <param name="description">The description.</param>
        /// <returns>The payment method that has the provided description</returns>
        public IPaymentMethod GetPaymentMethodByDescription(IDataSession dataSession, string description)
        {
            if (!string.IsNullOrEmpty(description))
            {
                // Only the argument is trimmed, not the stored Description. Matching uses string
                // ==, which is exact and case-sensitive, so "Cash " finds "Cash" but "cash" does
                // not. A description of only spaces becomes empty and matches only a method whose
                // description is empty.
                description = description.Trim();
                // SingleOrDefault returns null when nothing matches and throws if two payment
                // methods share the same description.
                return Repository.GetAllItemsE((IUnitOfWork)dataSession).Where(p => p.Description == description).SingleOrDefault();
            }

            return null;
        }

        /// <summary>
        ///     Gets all payment methods
        /// </summary>
        /// <returns>A list of payment methods</returns>
        public IEnumerable<IPaymentMethod> GetAllPaymentMethods()
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                // ToList reads every item while the session is still open, so the returned list
                // can still be used after the using block disposes the session.
                return GetAllPaymentMethods(ds).ToList();
            }
        }
    }
}
