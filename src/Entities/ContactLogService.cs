/*
 * Serves contact log entries tied to a card: a new blank entry, a count, or the full list for a
 * card id. Every member authorizes first. Reads cast the caller's session to IUnitOfWork for the
 * contact log repository. The sessionless GetNewItem opens a unit of work and delegates to the
 * session overload. Validation rules come from a newly created validation service.
 */
#region

using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Subscription;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;

#endregion

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof (IContactLogService))]
    [EndpointContract(typeof (IIntContactLogService))]
    public class ContactLogService :
        BusinessObjectService<IContactLog, ISAPIContactLog>,
        ISAPIContactLogService
    {
        public ContactLogService(ICompanyFile cf) : base(cf)
        {
        }

        #region IContactLogService Members

        /// <summary>
        /// The repository builds the new item from cardId alone; ds is not passed on.
        /// </summary>
        public IContactLog GetNewItem(IDataSession ds, int cardId)
        {
            Authorize();
            return ((IContactLogRepository) Repository).GetNewItem(cardId);
        }


        public IContactLog GetNewItem(int cardId)
        {
            Authorize();
            // Opened with true and disposed after the item returns. The call resolves to the
            // session overload above, so Authorize runs twice.
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
                return GetNewItem(unitOfWork, cardId);
        }

        public int GetContactLogCountByCardId(IDataSession ds, int cardId)
        {
            Authorize();
            // Returns the repository's count for the card without loading the entries themselves.
            return ((IContactLogRepository) Repository).GetContactLogCountByCardId((IUnitOfWork) ds, cardId);
        }

        public IEnumerable<IContactLog> GetItemsByCardId(IDataSession ds, int cardId)
        {
            Authorize();
            return ((IContactLogRepository) Repository).GetItemsByCardId((IUnitOfWork) ds, cardId);
        }

        /// <summary>
        /// Looks up the rules declared for interface type t through a validation service created
        /// for this company file on each call.
        /// </summary>
        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return ((ISAPIValidationService) CompanyFile.Application.CreateService<IValidationService>(CompanyFile))
                .GetInterfaceValidationRules(t);
        }

        #endregion
    }
}
