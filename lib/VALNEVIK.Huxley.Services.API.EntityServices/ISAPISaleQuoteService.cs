/*
 * Declares the service-side contract for sale quotes, combining IIntSaleQuoteService with
 * ISAPIBusinessObjectService<ISaleQuote>. It lists quotes by card and date range or by
 * salesperson, and checks or clears references by single ids. Its tax-transaction builders come in
 * three forms: exclusive, inclusive and tax-basis. It also batches a document action over many
 * event ids and reads a quote's lines without a session. Of these contracts, only this one has an
 * activity-slip reference check and a tax-basis builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Activation.Contract.API.Entities;
using VALNEVIK.Activation.Contract.API.IServices;
using VALNEVIK.ActivationFacade.API;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Comparers;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Activation;
using VALNEVIK.Huxley.API.Services.Business;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.Payments;
using VALNEVIK.Huxley.API.Services.Printing;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.Comparers;
using VALNEVIK.Huxley.BusinessLayer.Entities.Core;
using VALNEVIK.Huxley.BusinessLayer.Factories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries.PaymentDue;
using VALNEVIK.Huxley.BusinessLayer.Queries.SaleInvoice;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities.Activation;
using VALNEVIK.Huxley.Services.API.Entities.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Entities.TimeBilling;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.EntityServices.Reports;
using VALNEVIK.Huxley.Services.API.EntityServices.Reports.ARLive;
using VALNEVIK.Huxley.Services.API.EntityServices.Reports.Popeye;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Queries.SaleQuote;
using VALNEVIK.Huxley.Services.API.Reports;
using VALNEVIK.Huxley.Services.API.Reports.Text;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Helpers;
using VALNEVIK.Huxley.Services.ReportBuilder;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Authorization;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the SaleQuote service.
    /// </summary>
    public interface ISAPISaleQuoteService : IIntSaleQuoteService, ISAPIBusinessObjectService<ISaleQuote>
    {
        /// <summary>
        /// A date range is required; the card id may be null by type.
        /// </summary>
        IEnumerable<ISaleQuote> GetSaleQuotes(IDataSession ds, int? cardId, DateTime from, DateTime to);

        /// <summary>
        /// Shipping method, referral source and account checks are scoped by "Quotes"; job and
        /// category checks by "Events".
        /// </summary>
        bool HasQuotesReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        bool HasQuotesReferenceReferralSourceId(IDataSession ds, int referralSourceId);

        /// <summary>
        /// Returns full ISAPISaleQuote items for the salesperson id.
        /// </summary>
        IEnumerable<ISAPISaleQuote> GetSaleQuoteBySalesPersonId(IDataSession ds, int salesPersonId);

        bool HasEventsReferenceJobId(IDataSession ds, int jobId);

        void RemoveJobReferencedByEvents(IDataSession ds, int jobId);

        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);

        bool HasQuotesReferenceAccountId(IDataSession ds, int accountId);

        bool HasReferenceCardId(IDataSession ds, int cardId);

        /// <summary>
        /// Checks for references to one activity slip transaction id; it is bool-only, with no
        /// matching removal declared.
        /// </summary>
        bool HasReferenceForActivitySlipTransactionId(IDataSession ds, int activitySlipTransactionId);

        /// <summary>
        /// Keyed by the source template's id, so no quote needs to be loaded first.
        /// </summary>
        void RemoveSaleQuoteTemplateReferenceBySourceTemplateId(IDataSession ds, int sourceTemplateId);

        /// <summary>
        /// Picks one line of the quote by lineNo and takes isCollected and the tax code as
        /// arguments on each call.
        /// </summary>
        ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISAPISaleQuote saleQuote, int lineNo, bool isCollected, ISAPITaxCode taxCode);

        /// <summary>
        /// Same arguments as the exclusive builder, plus a caller-supplied taxInclusiveAmount.
        /// </summary>
        ITaxTransaction CreateTaxTransactionForLineTaxInclusive(ISAPISaleQuote saleQuote, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxInclusiveAmount);

        /// <summary>
        /// The third variant takes a caller-supplied taxBasis decimal in the same position where
        /// the inclusive builder takes taxInclusiveAmount.
        /// </summary>
        ITaxTransaction CreateTaxTransactionForLineTaxBasis(ISAPISaleQuote saleQuote, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxBasis);

        /// <summary>
        /// One DocumentAction is applied to every id in the given sequence.
        /// </summary>
        void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        /// <summary>
        /// Takes only the quote id and no data session, and returns line projections rather than
        /// full lines.
        /// </summary>
        IEnumerable<ISAPISaleLineProjection> GetSaleQuoteLines(int saleQuoteId);
    }
}
