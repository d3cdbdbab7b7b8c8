using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>What the repositories of all business events share: the kind of an event, template links, reportable flags.</summary>
    public static class BusinessEventBaseRepository<T>
        where T : class, IBusinessEventBase
    {
        /// <summary>The kind of the stored event (each kind of event has its own table beside BusinessEvent).</summary>
        public static BusinessEventOfType GetEventTypeById(IUnitOfWork uow, int eventId)
        {
            var businessEvent = ((HuxleyDataContext)uow).Set<BusinessEvent>().FirstOrDefault(e => e.RecordID == eventId);
            return businessEvent?.BusinessEventType ?? BusinessEventOfType.Unknown;
        }

        /// <summary>Events made from the template forget it (the template is being deleted).</summary>
        public static void RemoveEventTemplateReferenceBySourceTemplateId(IUnitOfWork uow, int sourceTemplateId)
        {
            foreach (var businessEvent in ((HuxleyDataContext)uow).Set<BusinessEvent>().Where(e => e.SourceTemplateId == sourceTemplateId).ToList())
            {
                businessEvent.SourceTemplateId = null;
            }
        }

        /// <summary>Sets whether each payment is reported (e.g. in the taxable payments report).</summary>
        public static void UpdateReportableStatus(IUnitOfWork uow, IEnumerable<IReportablePaymentDTO> reportablePayments)
        {
            var set = ((HuxleyDataContext)uow).Set<BusinessEvent>();
            foreach (var payment in reportablePayments)
            {
                var businessEvent = set.FirstOrDefault(e => e.RecordID == payment.BusinessEventId);
                if (businessEvent != null)
                {
                    businessEvent.IsReportable = payment.IsReportable;
                }
            }
        }
    }
}
