using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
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

using System;

using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.API.Entities.Search;
using VALNEVIK.Huxley.BusinessLayer.Core;

using System.Data.SqlTypes;
using VALNEVIK.Huxley.BusinessLayer.Framework;

using VALNEVIK.Huxley.API.Services.Ledger;
using VALNEVIK.Huxley.Utilities.Diagnostics;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// Service class for creating a <see cref="PurchaseEvent"/> based on a <see cref="PurchaseEventTemplate"/> that is linked to an <see cref="ICreatePurchaseEventFromTemplateAction"/>
    /// </summary>
    [RegisterProfiledType(typeof(ICreatePurchaseEventFromTemplateActionService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(ICreatePurchaseEventFromTemplateActionService))]
    public class CreatePurchaseEventFromTemplateActionService : ActionServiceBase<ICreatePurchaseEventFromTemplateAction, ISAPICreatePurchaseEventFromTemplateAction>, ICreatePurchaseEventFromTemplateActionService, ISAPICreatePurchaseEventFromTemplateActionService
    {
        /// <summary>
        /// Create instance of CreatePurchaseEventFromTemplateActionService
        /// </summary>
        public CreatePurchaseEventFromTemplateActionService(ICompanyFile cf) : base(cf) { }

        /// <summary>
        /// Create a new <see cref="IPurchaseEvent"/> from a <see cref="IPurchaseEventTemplate"/> that is tied to an action with a populated Schedule. This can give a validation exception is item fails validation.
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">Purchase event template action containing the action and schedule IDs.</param>
        /// <param name="dateOccured">The local time that this event occurred.</param>
        /// <returns>A newly generated object.</returns>
        /// <exception cref="VALNEVIK.Huxley.API.Core.Validation.QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public IBaseTransferEvent PerformAction(IDataSession ds, ICreatePurchaseEventFromTemplateAction action, DateTime dateOccured)
        {
            // The validation results are discarded here, so a caller of this overload learns of
            // failures only through the exception the base insert raises.
            IEnumerable<IValidationResult> validationResults;
            // Passing true ignores warnings, so only errors can stop the purchase from being
            // inserted.
            return this.PerformAction(ds, action, dateOccured, out validationResults, true);
        }

        /// <summary>
        /// Create a new <see cref="IPurchaseEvent"/> from a <see cref="IPurchaseEventTemplate"/> that is tied to an action with a populated Schedule.
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">Purchase event template action containing the action and schedule IDs.</param>
        /// <param name="dateOccured">The local time that this event occurred.</param>
        /// <param name="validationResults">Output the validation results from the item being contained.</param>
        /// <returns>A newly generated object</returns>
        /// <exception cref="VALNEVIK.Huxley.API.Core.Validation.QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public IBaseTransferEvent PerformAction(IDataSession ds, ICreatePurchaseEventFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> validationResults)
        {
            // Passing false keeps warnings, so a warning can also stop the insert and is reported
            // through validationResults.
            return this.PerformAction(ds, action, dateOccured, out validationResults, false);
        }

        /// <summary>
        /// Both public overloads meet here, so the ignoreWarnings flag is the only difference
        /// between them.
        /// </summary>
        private IBaseTransferEvent PerformAction(IDataSession ds, ICreatePurchaseEventFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // The base class calls CreateEvent below to build the purchase and then inserts it
            // through the purchase event service.
            return this.InsertItem<IPurchaseEvent, ISAPIPurchaseEventService>(ds, action, dateOccured, out validationResults, ignoreWarnings);
        }

        /// <summary>
        /// Validate for Purchase Event Template
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">Purchase event template action needed for validation.</param>
        /// <param name="dateOccurred">The local time that this event occurred.</param>
        /// <param name="validationResults">Output the validation results from the item being validated.</param>
        /// <returns>Return true if validation succeeds.</returns>
        /// <exception cref="VALNEVIK.Huxley.API.Core.Validation.QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public override bool ValidateAction(IDataSession ds, ICreatePurchaseEventFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults)
        {
            return this.Validate<IPurchaseEvent, ISAPIPurchaseEventService>(ds, action, dateOccurred, out validationResults);
        }

        /// <summary>
        /// Returns null when the template is missing, and the base class must handle that null;
        /// every step below runs only when a template was found.
        /// </summary>
        internal protected override IAggregateRoot CreateEvent(IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccured)
        {
            IPurchaseEvent newEvent = null;

            //get the template
            var templateService = GetService<ISAPIPurchaseEventTemplateService>();
            // The template is looked up in the caller's data session, so a template added earlier
            // in the same session can be found.
            var template = templateService.GetItemById(ds, action.TemplateId);

            if (template != null)
            {
                newEvent = templateService.CreateEventFromTemplate(template);
                // The link back to the template is cleared, so the new purchase stands as its own
                // record and not as a copy tied to the template.
                newEvent.SourceTemplateId = null;

                // The scheduled occurrence date replaces the template's date, so each run is dated
                // for its own occurrence.
                newEvent.DateOccurred = dateOccured;

                if (action.UseCustomNumber)
                {
                    // This runs after the event is built from the template, so the custom number
                    // overrides any number the template would give.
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
            // Each action is read as having at least one schedule link, since First throws on an
            // action with none; only the first link's schedule id is returned.
            return Repository.GetAllItemsE((IUnitOfWork)ds)
                                        .Where(a => ((ICreateFromTemplateAction)a).TemplateId == templateId)
                                        .Cast<CreatePurchaseEventFromTemplateAction>()
                                        .Select(a => ((VALNEVIK.Huxley.BusinessLayer.Entities.Action)a).ScheduleAction.First().ScheduleId);
        }
    }
}
