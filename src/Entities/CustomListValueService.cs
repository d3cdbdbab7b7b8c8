/*
 * Handles the values inside custom lists: lookups by list ID, creation, and the reference updates
 * in cards, items and pay runs that go with deleting or inserting values. Lookups follow the same
 * pattern as the sibling services: Authorize, a repository query through a private helper, and
 * ToList so results outlive the session. Delete handling has two hooks. PerformDeleteValidation
 * warns when cards or items still reference the value, and OnBeforeItemDelete removes those
 * references, plus pay run filter references, in the given data session. After an insert, the pay
 * run service receives the new value IDs in a separate unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.API.Security;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(ICustomListValueService))]
    [Huxley.ServiceModel.EndpointContract(typeof(IIntCustomListValueService))]
    public class CustomListValueService : BusinessObjectService<ICustomListValue, ISAPICustomListValue>, ISAPICustomListValueService, IIntCustomListValueService
    {
        public CustomListValueService(ICompanyFile cf)
            : base(cf)
        { }
        /// <summary>
        /// Returns the repository's values for listID without casting them. Each caller converts
        /// them to ICustomListValue.
        /// </summary>
        private IEnumerable<ISAPICustomListValue> GetValuesByListQuery(IDataSession ds, int listID)
        {
            return ((ICustomListValueRepository)Repository).GetCustomListValuesByCustomList(ds, listID);
        }

        public IEnumerable<ICustomListValue> GetValuesByList(int listID)
        {
            Authorize();
            using (IDataSession unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetValuesByListQuery(unitOfWork, listID).Cast<ICustomListValue>().ToList();
            }
        }

        #region IIntCustomListValueService

        public ICustomListValue GetNewCustomListValue(int listID)
        {
            Authorize();
            return ((ICustomListValueRepository)Repository).GetNewCustomListValue(listID);
        }

        /// <summary>
        /// Overload for callers that already hold a session. It authorizes but neither opens nor
        /// disposes a unit of work, and uses ds as given.
        /// </summary>
        public IEnumerable<ICustomListValue> GetValuesByList(IDataSession ds, int listID)
        {
            Authorize();
            return GetValuesByListQuery(ds, listID).Cast<ICustomListValue>().ToList();
        }
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, ICustomListValue itemToDelete)
        {
            List<IValidationResult> results = new List<IValidationResult>();
            // The two checks run independently. A value used by both a card and an item yields two
            // results, ItemInUse_Cards then ItemInUse_Items, each with Warning severity. An unused
            // value yields an empty list.
            if (IsCustomListValueUsedByCard(ds, itemToDelete.Id))
            {
                results.Add(new ValidationResult()
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.ItemInUse_Cards,
                    Severity = Huxley.API.Core.Validation.Severity.Warning
                });
            }

            if (IsCustomListValueUsedByItem(ds, itemToDelete.Id))
            {
                results.Add(new ValidationResult()
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.ItemInUse_Items,
                    Severity = Huxley.API.Core.Validation.Severity.Warning
                });
            }
            return results;
        }

        private bool IsCustomListValueUsedByCard(IDataSession ds, int valudId)
        {
            // The as cast yields null when the created service does not implement
            // ISAPICardService, and the method then reports the value as unused.
            ISAPICardService service = CompanyFile.Application.CreateService<ICardService>((ICompanyFile)CompanyFile) as ISAPICardService;

            return service != null && service.GetCardByCustomListValueId(ds, valudId).Count() > 0;
        }

        private bool IsCustomListValueUsedByItem(IDataSession ds, int valudID)
        {
            ISAPIItemService service = CompanyFile.Application.CreateService<IItemService>((ICompanyFile)CompanyFile) as ISAPIItemService;
            // Same null handling as the card check, but it uses Any on the items that reference
            // valudID.
            return service != null && service.GetItemByCustomListValueId(ds, valudID).Any();
        }

        /// <summary>
        /// Clears references to the value from cards, from items and from pay run filters, all
        /// within the caller's session ds. Each step is skipped when its service cannot be obtained
        /// as the ISAPI interface.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, ICustomListValue itemToDelete)
        {
            ISAPICardService cardService = CompanyFile.Application.CreateService<ICardService>((ICompanyFile)CompanyFile) as ISAPICardService;
            if (cardService != null)
            {
                cardService.RemoveReferenceToCustomListValueIdForAllCards(ds, itemToDelete.Id);
            }

            ISAPIItemService itemService = CompanyFile.Application.CreateService<IItemService>((ICompanyFile)CompanyFile) as ISAPIItemService;
            if (itemService != null)
            {
                itemService.RemoveReferenceToCustomListValueIdForAllItems(ds, itemToDelete.Id);
            }

            ISAPIPayRunService payrunService = CompanyFile.Application.CreateService<IPayRunService>((ICompanyFile)CompanyFile) as ISAPIPayRunService;
            if (payrunService != null)
            {
                payrunService.RemoveReferenceToCustomListValueIdForAllFilters(ds, itemToDelete.Id);
            }
        }
        #endregion

        #region Service Handlers

        protected override void OnAfterItemsInserted(IEnumerable<ICustomListValue> items)
        {
            // Base handling runs first, before the pay run service is notified.
            base.OnAfterItemsInserted(items);

            // This hook receives no session, so it opens its own unit of work with false.
            // SubmitChanges runs at the end even when no pay run service was obtained.
            using (IUnitOfWork unitOfWork = CompanyFile.GetNewUnitOfWork(false))
            {
                ISAPIPayRunService payrunService = CompanyFile.Application.CreateService<ISAPIPayRunService>((ICompanyFile)CompanyFile);
                if (payrunService != null)
                {
                    // Items are reduced to their Id values. For example, inserting three values
                    // passes an array of three IDs to HandleNewCustomListValues.
                    payrunService.HandleNewCustomListValues(unitOfWork, items.Select(clv => clv.Id).ToArray());
                }
                unitOfWork.SubmitChanges();
            }
        }
        #endregion
    }
}
