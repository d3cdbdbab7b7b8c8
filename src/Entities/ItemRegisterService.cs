/*
 * Manages item register entries keyed by item id, year and month, on top of the periodic-value
 * base service. Lookups either reuse a caller's data session or open their own unit of work. A
 * guard lets an item id be attached only to a register entry that is still new and not already
 * bound to a different item.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Configuration;
using System;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(IItemRegisterService), ProductCode.Company, ComplianceRegion.None)]
    [EndpointContract(typeof(IIntItemRegisterService))]
    public partial class ItemRegisterService : PeriodicValueService<IItemRegister, ISAPIItemRegister, ItemRegisterKey>, ISAPIItemRegisterService, IIntItemRegisterService, IItemRegisterService
    {
        public ItemRegisterService(ICompanyFile cf) : base(cf) { }

        /// <summary>
        /// Only the year and month of dateOccurred go into the key, so any two dates in the same
        /// month resolve to the same register entry through GetItemByKey.
        /// </summary>
        public IItemRegister GetOrCreateNewItem(IDataSession ds, int itemId, DateTime dateOccurred)
        {
            return GetItemByKey(ds, new ItemRegisterKey(itemId, dateOccurred.Year, dateOccurred.Month));
        }

        public IEnumerable<IItemRegister> GetItemRegisterByItemId(int itemId)
        {
            // Opens its own unit of work, casts it to IDataSession for the session-taking
            // overload, and disposes it as soon as that overload returns.
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetItemRegisterByItemId((IDataSession)ds, itemId);
            }
        }

        public void SetItemOnNewItemRegister(int itemId, IItemRegister item)
        {
            // Errors are collected rather than thrown one at a time, then raised together as a
            // HuxleyValidationException, and the id is written only when none were found.
            var results = new List<IValidationResult>();
            if (!item.IsNew)
            {
                results.Add(new ValidationResult
                {
                    BusinessObject = item,
                    Code = ValidationCodes.CanOnlySetItemOnNewItemRegister,
                    Severity = Severity.Error
                });
            }
            else 
            {
                // A new entry whose ItemId does not report IsNew and differs from itemId is
                // rejected: an entry holding item 5 cannot be switched to item 7, while setting 7
                // on an entry already holding 7 passes and rewrites the same value.
                if (!item.ItemId.IsNew() && item.ItemId != itemId)
                {
                    results.Add(new ValidationResult
                    {
                        BusinessObject = item,
                        Code = ValidationCodes.CannotOverrideExistingItemOnNewItemRegister,
                        Severity = Severity.Error
                    });
                }
            }

            if(results.Any())
            {
                throw new HuxleyValidationException(results);
            }
            ((ISAPIItemRegister)item).ItemId = itemId;
        }
    }
}
