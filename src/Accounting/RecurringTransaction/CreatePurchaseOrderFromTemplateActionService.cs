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

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// Service class for creating <see cref="PurchaseOrder"/> based on a <see cref="PurchaseOrderTemplate"/> that is linked to an <see cref="ICreatePurchaseOrderFromTemplateAction"/>
    /// </summary>
    [RegisterProfiledType(typeof(ICreatePurchaseOrderFromTemplateActionService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(ICreatePurchaseOrderFromTemplateActionService))]
    public class CreatePurchaseOrderFromTemplateActionService : ActionServiceBase<ICreatePurchaseOrderFromTemplateAction, ISAPICreatePurchaseOrderFromTemplateAction>, ICreatePurchaseOrderFromTemplateActionService, ISAPICreatePurchaseOrderFromTemplateActionService
    {
        /// <summary>
        /// Create instance of CreatePurchaseOrderFromTemplateActionService
        /// </summary>
        public CreatePurchaseOrderFromTemplateActionService(ICompanyFile cf) : base(cf) { }


        /// <summary>
        /// Create a new <see cref="IPurchaseOrder"/> from a <see cref="IPurchaseOrderTemplate"/> that is tied to an action with a populated Schedule. This can give a validation exception is item fails validation.
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">PurchaseOrder template action containing the action and schedule IDs.</param>
        /// <param name="dateOccured">The local time that this event occurred.</param>
        /// <returns>A newly generated object.</returns>
        /// <exception cref="VALNEVIK.Huxley.API.Core.Validation.QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public IPurchaseOrder PerformAction(IDataSession ds, ICreatePurchaseOrderFromTemplateAction action, DateTime dateOccured)
        {
            // The results are thrown away, so this overload reports failure only through the
            // exception from the base insert.
            IEnumerable<IValidationResult> validationResults;
            // Passing true ignores warnings, so only validation errors can stop the purchase order
            // from being created.
            return this.PerformAction(ds, action, dateOccured, out validationResults, true);
        }

        /// <summary>
        /// Creates a <see cref="IPurchaseOrder"/> event from <see cref="PurchaseOrderTemplate"/> according to the <see cref="ICreatePurchaseOrderFromTemplateAction"/>
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">PurchaseOrder template action containing the action and schedule IDs.</param>
        /// <param name="dateOccured">The local time that this event occurred.</param>
        /// <param name="validationResults">Output the validation results from the item being validated.</param>
        /// <returns>The newly created <see cref="IPurchaseOrder"/> or <see langword="null"/> if creation fails</returns>
        /// <exception cref="VALNEVIK.Huxley.API.Core.Validation.QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public IPurchaseOrder PerformAction(IDataSession ds, ICreatePurchaseOrderFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> validationResults)
        {
            // Passing false makes warnings count, and the caller gets every result back through
            // validationResults.
            return this.PerformAction(ds, action, dateOccured, out validationResults, false);
        }

        /// <summary>
        /// This shared path differs between the two public overloads only in the ignoreWarnings
        /// flag.
        /// </summary>
        private IPurchaseOrder PerformAction(IDataSession ds, ICreatePurchaseOrderFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // The base class builds the order through CreateEvent and then inserts it with the
            // purchase order service.
            return this.InsertItem<IPurchaseOrder, ISAPIPurchaseOrderService>(ds, action, dateOccured, out validationResults, ignoreWarnings);
        }

        /// <summary>
        /// Validate for Purchase Order Template
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">PurchaseOrder template action needed for validation.</param>
        /// <param name="dateOccured">The local time that this event occurred.</param>
        /// <param name="results">Output the validation results from the item being validated.</param>
        /// <returns>Return true if validation succeeds.</returns>
        /// <exception cref="VALNEVIK.Huxley.API.Core.Validation.QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public override bool ValidateAction(IDataSession ds, ICreatePurchaseOrderFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> results)
        {
            return this.Validate<IPurchaseOrder, ISAPIPurchaseOrderService>(ds, action, dateOccured, out results);
        }

        /// <summary>
        /// Returns null when no template matches TemplateId, and the base class must handle that
        /// null.
        /// </summary>
        internal protected override IAggregateRoot CreateEvent(IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccured)
        {
            IPurchaseOrder newEvent = null;

            //get the template
            var templateService = GetService<ISAPIPurchaseOrderTemplateService>();
            // The template is read in the same data session that the insert will use.
            var template = templateService.GetItemById(ds, action.TemplateId);

            if (template != null)
            {
                newEvent = templateService.CreateEventFromTemplate(template);
                // The template link is cleared so the new order does not point back at the
                // template it came from.
                newEvent.SourceTemplateId = null;
                // The scheduled date overrides the template's own date on every run.
                newEvent.DateOccurred = dateOccured;

                if (action.UseCustomNumber)
                {
                    // Set after the template copy, so the custom number replaces the template's
                    // number; without the flag the number from the template is kept.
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
            // The cast to CreatePurchaseOrderFromTemplateAction assumes the repository holds only
            // that type, and First throws for an action with no schedule link.
            return Repository.GetAllItemsE((IUnitOfWork)ds)
                                        .Where(a => ((ICreateFromTemplateAction)a).TemplateId == templateId)
                                        .Cast<CreatePurchaseOrderFromTemplateAction>()
                                        .Select(a => ((VALNEVIK.Huxley.BusinessLayer.Entities.Action)a).ScheduleAction.First().ScheduleId);
        }
    }
}
