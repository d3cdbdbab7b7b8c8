using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of CashReceiptEventTemplate records: templates made from receipts, and a receipt's details
    /// copied back to its template.
    /// </summary>
    public interface ICashReceiptEventTemplateRepository : IRepository<ISAPICashReceiptEventTemplate>
    {
        ICashReceiptEventLineTemplate GetNewLine();

        ICashReceiptEventFinanceChargeLineTemplate GetNewFinanceChargeLine();

        ICashReceiptEventTemplate GetNewItem(ISAPICashReceiptEvent cashReceiptEvent);

        void Save2Template(IDataSession ds, ISAPICashReceiptEvent cashReceiptEvent, ISAPICashReceiptEventTemplate template);

        IEnumerable<ISAPICashReceiptEventTemplate> GetCashReceiptTemplateByJobId(IDataSession ds, int jobId);
    }
}
