using System;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.API.Services.Entities;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Entities;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.API.Services.Core.Validation;
using VALNEVIK.Huxley.Services.API.Events.SAS.Transaction;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// Service class for creating <see cref="PurchaseQuote"/> based on a <see cref="PurchaseQuoteTemplate"/> that is linked to an <see cref="CreatePurchaseQuoteFromTemplateAction"/>
    /// </summary>
    [RegisterProfiledType(typeof(ICreatePurchaseQuoteFromTemplateActionService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(ICreatePurchaseQuoteFromTemplateActionService))]
    public class CreatePurchaseQuoteFromTemplateActionService : ActionServiceBase<ICreatePurchaseQuoteFromTemplateAction, ISAPICreatePurchaseQuoteFromTemplateAction>, ICreatePurchaseQuoteFromTemplateActionService, ISAPICreatePurchaseQuoteFromTemplateActionService
    {
        /// <summary>
        /// Create instance of CreatePurchaseQuoteFromTemplateActionService
        /// </summary>
        /// <param name="cf">The company file this service will apply to.</param>
        public CreatePurchaseQuoteFromTemplateActionService(ICompanyFile cf) : base(cf) { }

        /// <summary>
        /// Create a new <see cref="IPurchaseQuote"/> from a <see cref="IPurchaseQuoteTemplate"/> that is tied to an action with a populated Schedule. This can give a validation exception is item fails validation.
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">PurchaseQuote template action containing the action and schedule IDs.</param>
        /// <param name="dateOccured">The local time that this event occurred.</param>
        /// <returns>A newly generated object.</returns>
        /// <exception cref="QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public IPurchaseQuote PerformAction(IDataSession ds, ICreatePurchaseQuoteFromTemplateAction action, DateTime dateOccured)
        {
            // The results are discarded, so failures surface only as the exception from the base
            // insert.
            IEnumerable<IValidationResult> validationResults;
            // Warnings are ignored here, so only errors can stop the purchase quote from being
            // created.
            return this.PerformAction(ds, action, dateOccured, out validationResults, true);
        }

        /// <summary>
        /// Create a new <see cref="IPurchaseQuote"/> from a <see cref="IPurchaseQuoteTemplate"/> that is tied to an action with a populated Schedule. This can give a validation exception is item fails validation.
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">PurchaseQuote template action containing the action and schedule IDs.</param>
        /// <param name="dateOccured">The local time that this event occurred.</param>
        /// <param name="validationResults">Output the validation results from the item being validated.</param>
        /// <returns>A newly generated object</returns>
        /// <exception cref="QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public IPurchaseQuote PerformAction(IDataSession ds, ICreatePurchaseQuoteFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> validationResults)
        {
            // Warnings are kept here, so a warning alone can stop the insert, and it is returned
            // to the caller.
            return this.PerformAction(ds, action, dateOccured, out validationResults, false);
        }

        /// <summary>
        /// Both public overloads funnel into this one call, differing only in the ignoreWarnings
        /// flag.
        /// </summary>
        private IPurchaseQuote PerformAction(IDataSession dataSession, ICreatePurchaseQuoteFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // The base class calls CreateEvent for the quote and then inserts it through the
            // purchase quote service.
            return this.InsertItem<IPurchaseQuote, ISAPIPurchaseQuoteService>(dataSession, action, dateOccurred, out validationResults, ignoreWarnings);
        }

        /// <summary>
        /// Validate for Purchase Quote Template
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">PurchaseQuote template action needed for validation.</param>
        /// <param name="dateOccured">The local time that this event occurred.</param>
        /// <param name="results">Output the validation results from the item being validated.</param>
        /// <returns>Return true if validation succeeds.</returns>
        /// <exception cref="QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public override bool ValidateAction(IDataSession ds, ICreatePurchaseQuoteFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> results)
        {
            return this.Validate<IPurchaseQuote, ISAPIPurchaseQuoteService>(ds, action, dateOccured, out results);
        }

        /// <summary>
        /// Returns null for a missing template, and the base class must handle that null.
        /// </summary>
        internal protected override IAggregateRoot CreateEvent(IDataSession dataSession, ICreateFromTemplateAction action, DateTime dateOccurred)
        {
            IPurchaseQuote newEvent = null;

            //get the template
            var templateService = this.GetService<ISAPIPurchaseQuoteTemplateService>();
            // The template is looked up in the caller's data session.
            var template = templateService.GetItemById(dataSession, action.TemplateId);

            if (template != null)
            {
                newEvent = templateService.CreateEventFromTemplate(template);
                // The template link is cleared so the quote stands alone after it is created.
                newEvent.SourceTemplateId = null;
                // Each run is given its scheduled occurrence date in place of the template's date.
                newEvent.DateOccurred = dateOccurred;

                if (action.UseCustomNumber)
                {
                    // Applied after the copy, so the custom number wins over any number taken from
                    // the template.
                    newEvent.EventId = action.CustomNumber;
                }
            }
            return newEvent;
        }

        /// <summary>
        /// GetSchedulesByTemplateId
        /// </summary>
        public override IEnumerable<int> GetSchedulesByTemplateId(IDataSession ds, int templateId)
        {
            // Only the first schedule link of each action is used, and an action with no link
            // makes First throw.
            return Repository.GetAllItemsE((IUnitOfWork)ds)
                                        .Where(a => ((ICreateFromTemplateAction)a).TemplateId == templateId)
                                        .Cast<CreatePurchaseQuoteFromTemplateAction>()
                                        .Select(a => ((VALNEVIK.Huxley.BusinessLayer.Entities.Action)a).ScheduleAction.First().ScheduleId);
        }
    }
}
