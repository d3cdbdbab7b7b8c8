using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// Exposes functionality to work with Shipping Methods.
    /// </summary>
    [RegisterProfiledType(typeof(IShippingMethodService), ProductCode.Automation, ComplianceRegion.Generic)]
    [EndpointContract(typeof(IIntShippingMethodService))]
    public class ShippingMethodService : BusinessObjectService<IShippingMethod, ISAPIShippingMethod>, ISAPIShippingMethodService
    {
        /// <summary>
        ///     Initialises a new instance of the ShippingMethodService class.
        /// </summary>
        /// <param name="cf">An ICompanyFile instance used to execute services.</param>
        public ShippingMethodService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Gets the shipping method by description.
        /// </summary>
        /// <param name="ds">The Data Session.</param>
        /// <param name="description">The description.</param>
        /// <returns>The shipping method that has the provided description</returns>
        public IShippingMethod GetShippingMethodByDescription(IDataSession ds, string description)
        {
            // Null or empty input returns null without touching the repository; a whitespace-only
            // string still reaches the query and is trimmed to empty.
            if (!string.IsNullOrEmpty(description))
            {
                // The stored description is compared against the trimmed input, so leading or
                // trailing spaces in the argument are ignored but stored values must match
                // exactly. SingleOrDefault throws if two methods share the same description, and
                // returns null when none match.
                return Repository.GetAllItemsE((IUnitOfWork)ds).Where(c => c.Description == description.Trim()).SingleOrDefault();
            }

            return null;
        }

        /// <summary>
        ///     Performs validation required for the deletion of the provided entity.
        ///     Returns a list of ValidationResults containing all issues that need to be addressed before the delete can occur.
        /// </summary>
        /// <param name="ds">The Data Session.</param>
        /// <param name="itemToDelete">The entity to perform validation for.</param>
        /// <returns>An list of validation results containing any delete validation errors encountered.</returns>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IShippingMethod itemToDelete)
        {
            // Every check runs, so the caller receives all issues at once rather than only the
            // first.
            var results = new List<IValidationResult>();

            // Use by a card is an Error and blocks deletion, whereas use on transactions below is
            // only a Warning.
            if (IsShippingMethodUsedByCard(ds, itemToDelete.Id))
            {
                results.Add(new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.ShippingMethodIsUsedByCard,
                    Severity = Severity.Error
                });
            }

            // Transaction use is a Warning only, so deletion can proceed and existing sales and
            // purchases keep their stored shipping method Id.
            if (IsShippingMethodUsedOnSaleOrPurchase(ds, itemToDelete.Id))
            {
                results.Add(new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.ShippingMethodIsUsedOnSaleOrPurchase,
                    Severity = Severity.Warning
                });
            }

            return results;
        }

        /// <summary>
        /// For the provided item, remove Shipping Method related data from card records and templates
        /// </summary>
        /// <param name="ds">The Data Session.</param>
        /// <param name="itemToDelete">The Shipping Method item whose Id will be used to remove related data.</param>
        protected override void OnBeforeItemDelete(IDataSession ds, IShippingMethod itemToDelete)
        {
            // Each card that still points at this method has the reference cleared before the row
            // is deleted. The services are cast with "as", so a service that does not implement
            // the ISAPI interface yields null and the next call throws.
            var cardService = CompanyFile.Application.CreateService<ICardService>(CompanyFile) as ISAPICardService;
            cardService.RemoveReferenceToShippingMethodIdForAllCards(ds, itemToDelete.Id);

            // Quote, order and event templates on both the sale and purchase sides are each
            // cleared through their own service, so adding a template type means adding another
            // call here.
            var saleQuoteTemplateService = CompanyFile.Application.CreateService<ISaleQuoteTemplateService>(CompanyFile) as ISAPISaleQuoteTemplateService;
            saleQuoteTemplateService.RemoveShippingMethodReferencedByEventTemplates(ds, itemToDelete.Id);

            var saleOrderTemplateService = CompanyFile.Application.CreateService<ISaleOrderTemplateService>(CompanyFile) as ISAPISaleOrderTemplateService;
            saleOrderTemplateService.RemoveShippingMethodReferencedByEventTemplates(ds, itemToDelete.Id);

            var saleEventTemplateService = CompanyFile.Application.CreateService<ISaleEventTemplateService>(CompanyFile) as ISAPISaleEventTemplateService;
            saleEventTemplateService.RemoveShippingMethodReferencedByEventTemplate(ds, itemToDelete.Id);

            var purchaseQuoteTemplateService = CompanyFile.Application.CreateService<IPurchaseQuoteTemplateService>(CompanyFile) as ISAPIPurchaseQuoteTemplateService;
            purchaseQuoteTemplateService.RemoveShippingMethodReferencedByEventTemplate(ds, itemToDelete.Id);

            var purchaseOrderTemplateService = CompanyFile.Application.CreateService<IPurchaseOrderTemplateService>(CompanyFile) as ISAPIPurchaseOrderTemplateService;
            purchaseOrderTemplateService.RemoveShippingMethodReferencedByEventTemplate(ds, itemToDelete.Id);

            var purchaseEventTemplateService = CompanyFile.Application.CreateService<IPurchaseEventTemplateService>(CompanyFile) as ISAPIPurchaseEventTemplateService;
            purchaseEventTemplateService.RemoveShippingMethodReferencedByEventTemplate(ds, itemToDelete.Id);
        }

        private bool IsShippingMethodUsedByCard(IDataSession ds, int shippingMethodId)
        {
            var cardService = CompanyFile.Application.CreateService<ISAPICardService>(CompanyFile);
            var cards = cardService.GetCardByShippingMethodId(ds, shippingMethodId);
            // Count() enumerates the whole result only to test for emptiness.
            return (cards.Count() > 0);
        }

        /// <summary>
        ///     Determines if the provided Shipping Method is currently being used by any sale/purchase transactions
        /// </summary>
        /// <param name="ds">The Data Session.</param>
        /// <param name="shippingMethodId">The Id of the shipping method to check for usage on sales/purchase transactions.</param>
        /// <returns>Whether or not the Shipping Method is being used.</returns>
        public bool IsShippingMethodUsedOnSaleOrPurchase(IDataSession ds, int shippingMethodId)
        {
            // The checks stop at the first document type found, so at most six queries run and
            // often fewer.
            var purchaseEventService = CompanyFile.Application.CreateService<ISAPIPurchaseEventService>(CompanyFile);
            if (purchaseEventService.HasEventsReferenceShippingMethodId(ds, shippingMethodId))
            {
                return true;
            }

            var purchaseOrderService = CompanyFile.Application.CreateService<ISAPIPurchaseOrderService>(CompanyFile);
            if (purchaseOrderService.HasOrdersReferenceShippingMethodId(ds, shippingMethodId))
            {
                return true;
            }

            var purchaseQuoteService = CompanyFile.Application.CreateService<ISAPIPurchaseQuoteService>(CompanyFile);
            if (purchaseQuoteService.HasQuotesReferenceShippingMethodId(ds, shippingMethodId))
            {
                return true;
            }

            var saleEventService = CompanyFile.Application.CreateService<ISAPISaleEventService>(CompanyFile);
            if (saleEventService.HasEventsReferenceShippingMethodId(ds, shippingMethodId))
            {
                return true;
            }

            var saleOrderService = CompanyFile.Application.CreateService<ISAPISaleOrderService>(CompanyFile);
            if (saleOrderService.HasOrdersReferenceShippingMethodId(ds, shippingMethodId))
            {
                return true;
            }

            var saleQuoteService = CompanyFile.Application.CreateService<ISAPISaleQuoteService>(CompanyFile);
            if (saleQuoteService.HasQuotesReferenceShippingMethodId(ds, shippingMethodId))
            {
                return true;
            }

            return false;
        }
    }
}
