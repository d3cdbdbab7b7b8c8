using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.API.Core
{
    /// <summary>
    /// Business events of any kind, by id, and the references that templates and reporting leave on them.
    /// </summary>
    public interface ISAPIBusinessEventService : IService
    {
        IBusinessEventBase GetEventById(int eventId);

        IBaseTransferEvent GetTransferEventById(int eventId);

        IBusinessEventBase GetEventById(IDataSession ds, int eventId);

        void RemoveEventTemplateReferenceBySourceTemplateId(IDataSession ds, int sourceTemplateId);

        void UpdateReportableStatus(IEnumerable<IReportablePaymentDTO> reportablePayments);
    }
}
