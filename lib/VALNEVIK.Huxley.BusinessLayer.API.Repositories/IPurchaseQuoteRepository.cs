using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Utilities.Sequences;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The purchase quotes of a company file: new quotes and lines, quotes made from templates, and the quotes
    /// that refer to other records.
    /// </summary>
    public interface IPurchaseQuoteRepository : IRepository<ISAPIPurchaseQuote>
    {
        IPurchaseQuoteLine GetNewLine();

        IPurchaseQuoteItemLine GetNewItemLine();

        IPurchaseQuoteFinancialLine GetNewFinancialLine();

        IPurchaseQuoteFreightLine GetNewFreightLine();

        IPurchaseQuoteSubTotalLine GetNewSubTotalLine();

        IPurchaseQuoteHeaderLine GetNewHeaderLine();

        IPurchaseQuoteAdjustmentLine GetNewAdjustmentLine();

        IPurchaseQuoteMiscellaneousLine GetNewMiscellaneousLine();

        IPurchaseQuoteProfessionalLine GetNewProfessionalLine();

        IPurchaseQuote GetNewItem(ISAPIPurchaseQuoteTemplate template);

        IEnumerable<ISAPIPurchaseQuote> GetPurchaseQuotesByJobId(IDataSession ds, int jobId);

        int GetPurchaseQuotesByJobIdCount(IDataSession ds, int jobId);

        void RemovePurchaseQuoteTemplateReferenceBySourceTemplateId(IDataSession ds, int sourceTemplateId);

        void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        /// <summary>
        /// Whether another purchase order or quote of the supplier has the supplier's invoice number (the record with
        /// the id is not counted); its number comes back in eventId.
        /// </summary>
        bool IsDuplicateSupplierInvoice(IUnitOfWork uow, int cardId, string referenceForCard, int excludeThisRecordId, out string eventId);
    }
}
