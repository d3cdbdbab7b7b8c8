/*
 * Builds a sale quote from a stored sale quote template when a recurring schedule fires, and finds
 * the schedules bound to a template. The public PerformAction overloads meet in one private
 * method, which calls the base InsertItem with the quote entity and service types. ValidateAction
 * calls the base Validate with the same types. The base class gets the quote to work on from
 * CreateEvent.
 */
using VALNEVIK.Huxley.API.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// Registers the service for the global product and region and exposes it as an endpoint under
    /// its action service contract.
    /// </summary>
    [RegisterProfiledType(typeof(ICreateSaleQuoteFromTemplateActionService), ProductCode.Global, ComplianceRegion.Global)]
    [EndpointContract(typeof(ICreateSaleQuoteFromTemplateActionService))]
    public class CreateSaleQuoteFromTemplateActionService : ActionServiceBase<ICreateSaleQuoteFromTemplateAction, ISAPICreateSaleQuoteFromTemplateAction>, ISAPICreateSaleQuoteFromTemplateActionService
    {
        public CreateSaleQuoteFromTemplateActionService(ICompanyFile cf) : base(cf)
        { }

        /// <summary>
        /// No validation results go back to the caller, so ignoreWarnings is true and warnings do
        /// not block creation of the quote.
        /// </summary>
        public ISaleQuote PerformAction(IDataSession ds, ICreateSaleQuoteFromTemplateAction action, DateTime dateOccured)
        {
            IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> resultSetLocal;
            return PerformAction(ds, action, dateOccured, out resultSetLocal, true);
        }

        /// <summary>
        /// Validation results go back to the caller, so ignoreWarnings is false and warnings are
        /// reported instead of being skipped.
        /// </summary>
        public ISaleQuote PerformAction(IDataSession ds, ICreateSaleQuoteFromTemplateAction action, DateTime dateOccured, out IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> validationResults)
        {
            return PerformAction(ds, action, dateOccured, out validationResults, false);
        }

        /// <summary>
        /// Both public overloads meet here, and the quote entity and service types are fixed in
        /// this one place.
        /// </summary>
        private ISaleQuote PerformAction(IDataSession ds, ICreateSaleQuoteFromTemplateAction action, DateTime dateOccured, out IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> validationResults, bool ignoreWarnings)
        {
            return InsertItem<ISaleQuote, ISAPISaleQuoteService>(ds, action, dateOccured, out validationResults, ignoreWarnings);
        }

        /// <summary>
        /// Validates with the same entity and service pair that PerformAction inserts with, so both
        /// paths check the same quote.
        /// </summary>
        public override bool ValidateAction(IDataSession ds, ICreateSaleQuoteFromTemplateAction action, DateTime dateOccurred, out IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> validationResults)
        {
            return Validate<ISaleQuote, ISAPISaleQuoteService>(ds, action, dateOccurred, out validationResults);
        }

        protected internal override IAggregateRoot CreateEvent(IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccured)
        {
            // Returned as null when no template has the action's TemplateId.
            ISaleQuote ret = null;
            var tservice = GetService<ISAPISaleQuoteTemplateService>();
            var template = tservice.GetItemById(ds, action.TemplateId);
            if (template != null)
            {
                ret = tservice.CreateEventFromTemplate(template);
                // Removes the link from the new quote back to the template it was built from.
                ret.SourceTemplateId = null;
                ret.DateOccurred = dateOccured;
                // The action's CustomNumber becomes the event id only when UseCustomNumber is set;
                // otherwise the id assigned from the template stays.
                if (action.UseCustomNumber) ret.EventId = action.CustomNumber;
            }
            return ret;
        }

        public override IEnumerable<int> GetSchedulesByTemplateId(IDataSession ds, int templateId)
        {
            // Filters all actions to those whose TemplateId matches, then returns the ScheduleId
            // of each one's first ScheduleAction. First throws for an action with no schedule
            // entries, and Cast throws for an item that is not a
            // CreateSaleQuoteFromTemplateAction. The query runs only when enumerated, and
            // duplicate schedule ids stay in the result.
            return Repository.GetAllItemsE((IUnitOfWork)ds).Where(a => a.TemplateId == templateId).Cast<CreateSaleQuoteFromTemplateAction>().Select(a => a.ScheduleAction.First().ScheduleId);
        }
    }
}
