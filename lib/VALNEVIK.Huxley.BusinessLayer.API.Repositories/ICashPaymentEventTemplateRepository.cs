using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of CashPaymentEventTemplate records: templates made from payments, and a payment's details
    /// copied back to its template.
    /// </summary>
    public interface ICashPaymentEventTemplateRepository : IRepository<ISAPICashPaymentEventTemplate>
    {
        ICashPaymentEventLineTemplate GetNewLine();

        ICashPaymentEventFinanceChargeLineTemplate GetNewFinanceChargeLine();

        ICashPaymentEventTemplate GetNewItem(ISAPICashPaymentEvent cashPaymentEvent);

        void Save2Template(IDataSession ds, ISAPICashPaymentEvent cashPaymentEvent, ISAPICashPaymentEventTemplate template);

        IEnumerable<ISAPICashPaymentEventTemplate> GetCashPaymentTemplateByJobId(IUnitOfWork uow, int jobId);
    }
}
