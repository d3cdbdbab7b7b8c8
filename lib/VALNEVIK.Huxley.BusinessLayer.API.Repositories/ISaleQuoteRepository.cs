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
    /// The sale quotes of a company file: new quotes and lines, quotes made from templates, and the quotes
    /// that refer to other records.
    /// </summary>
    public interface ISaleQuoteRepository : IRepository<ISAPISaleQuote>
    {
        IEventIdentifier GetMostRecentValidDisplayID(IUnitOfWork uow);

        ISaleQuoteLine GetNewLine();

        ISaleQuoteItemLine GetNewItemLine();

        ISaleQuoteFinancialLine GetNewFinancialLine();

        ISaleQuoteFreightLine GetNewFreightLine();

        ISaleQuoteSubTotalLine GetNewSubTotalLine();

        ISaleQuoteHeaderLine GetNewHeaderLine();

        ISaleQuoteTimeBillingLine GetNewTimeBillingLine();

        ISaleQuoteAdjustmentLine GetNewAdjustmentLine();

        ISaleQuoteMiscellaneousLine GetNewMiscellaneousLine();

        ISaleQuoteProfessionalLine GetNewProfessionalLine();

        ISaleQuote GetNewItem(ISAPISaleQuoteTemplate template);

        IEnumerable<ISAPISaleQuote> GetSaleQuotesByJobId(IDataSession ds, int jobId);

        int GetSaleQuotesByJobIdCount(IDataSession ds, int jobId);

        IEnumerable<ISAPISaleQuote> GetSaleQuotesByActivitySlipTransactionId(IDataSession ds, int activitySlipTransactionId);

        IEnumerable<ISAPISaleLineProjection> GetSaleQuoteLines(IDataSession ds, int saleQuoteId);

        void RemoveSaleQuoteTemplateReferenceBySourceTemplateId(IDataSession ds, int sourceTemplateId);

        /// <summary>Whether another sale quote (not the one whose id is given) has this number.</summary>
        bool IsDuplicateEventId(IDataSession ds, string eventId, int excludeThisRecordId);

        /// <summary>Whether a sale quote has this number.</summary>
        bool EventIdExists(IDataSession ds, string eventId);

        /// <summary>The number of a sale quote of the customer (other than the one whose id is given) with this customer PO
        /// reference; null when there is none.</summary>
        string GetDuplicateItemByCustomerPO(IDataSession ds, int cardId, string customerPO, int? excludeThisRecordId = null);

        void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);
    }
}
