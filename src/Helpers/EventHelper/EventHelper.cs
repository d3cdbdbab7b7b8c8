/*
 * Looks up a business event by id when its kind is not known. GetBusinessEvent asks the general
 * accounting, sale, purchase, cash payment and cash receipt services in that order and returns the
 * first non-null result. Each service is created only when the lookups before it found nothing.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Helpers.EventHelper;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.Services.Helpers.EventHelper
{
    [RegisterProfiledType(typeof(IEventHelper), ProductCode.Undefined, ComplianceRegion.Undefined)]
    public class EventHelper : Service, IEventHelper
    {

        public EventHelper(ICompanyFile company) : base(company)
        {
        }


        /// <summary>
        /// If more than one service could find the same id, the earlier service in this order wins,
        /// so reordering the calls can change which event is returned.
        /// </summary>
        public IBusinessEventBase GetBusinessEvent(int businessEventId)
        {
            IBusinessEventBase theBusinessEvent = CompanyFile.Application.CreateService<IGeneralAccountingService>(CompanyFile).GetItemById(businessEventId);
            if (theBusinessEvent != null)
            {
                return theBusinessEvent;
            }

            theBusinessEvent = CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile).GetItemById(businessEventId);
            if (theBusinessEvent != null)
            {
                return theBusinessEvent;
            }

            theBusinessEvent = CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile).GetItemById(businessEventId);
            if (theBusinessEvent != null)
            {
                return theBusinessEvent;
            }

            theBusinessEvent = CompanyFile.Application.CreateService<ICashPaymentService>(CompanyFile).GetItemById(businessEventId);
            if (theBusinessEvent != null)
            {
                return theBusinessEvent;
            }

            theBusinessEvent = CompanyFile.Application.CreateService<ICashReceiptService>(CompanyFile).GetItemById(businessEventId);
            if (theBusinessEvent != null)
            {
                return theBusinessEvent;
            }

            // Reached only after all five lookups return null, so callers must handle a null
            // result.
            return null;
        }

    }
}
