/*
 * Turns a stored sale order template into a new sale order when a recurring schedule runs, and
 * lists the schedules that use a given template. The two public PerformAction overloads and
 * ValidateAction pass the sale order entity and service types to the base class's InsertItem and
 * Validate. The base class calls CreateEvent to build the order that gets inserted or validated.
 * The only difference between the two overloads is the ignoreWarnings flag they pass on.
 */
using VALNEVIK.Huxley.API.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// Registers this class for the global product and region under the action service interface,
    /// and exposes it as an endpoint for that contract.
    /// </summary>
    [RegisterProfiledType(typeof(ICreateSaleOrderFromTemplateActionService), ProductCode.Global, ComplianceRegion.Global)]
    [EndpointContract(typeof(ICreateSaleOrderFromTemplateActionService))]
    public class CreateSaleOrderFromTemplateActionService : ActionServiceBase<ICreateSaleOrderFromTemplateAction, ISAPICreateSaleOrderFromTemplateAction>, ISAPICreateSaleOrderFromTemplateActionService
    {
        public CreateSaleOrderFromTemplateActionService(ICompanyFile cf) : base(cf)
        { }

        /// <summary>
        /// The caller gets no validation results, so true is passed for ignoreWarnings and warnings
        /// cannot stop the insert.
        /// </summary>
        public ISaleOrder PerformAction(IDataSession ds, ICreateSaleOrderFromTemplateAction action, DateTime dateOccured)
        {
            IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> resultSetLocal;
            return PerformAction(ds, action, dateOccured, out resultSetLocal, true);
        }

        /// <summary>
        /// The caller receives the validation results, so false is passed for ignoreWarnings and
        /// warnings are left for the caller to handle.
        /// </summary>
        public ISaleOrder PerformAction(IDataSession ds, ICreateSaleOrderFromTemplateAction action, DateTime dateOccured, out IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> validationResults)
        {
            return PerformAction(ds, action, dateOccured, out validationResults, false);
        }

        /// <summary>
        /// The single point where both public overloads meet, binding the insert to the sale order
        /// entity and its service.
        /// </summary>
        private ISaleOrder PerformAction(IDataSession ds, ICreateSaleOrderFromTemplateAction action, DateTime dateOccured, out IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> validationResults, bool ignoreWarnings)
        {
            return InsertItem<ISaleOrder, ISAPISaleOrderService>(ds, action, dateOccured, out validationResults, ignoreWarnings);
        }

        /// <summary>
        /// Uses the same entity and service types as the insert path, so validation checks the same
        /// kind of order that PerformAction would create.
        /// </summary>
        public override bool ValidateAction(IDataSession ds, ICreateSaleOrderFromTemplateAction action, DateTime dateOccured, out IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> results)
        {
            return Validate<ISaleOrder, ISAPISaleOrderService>(ds, action, dateOccured, out results);
        }

        protected internal override IAggregateRoot CreateEvent(IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccured)
        {
            // Stays null when the template id matches no template, and that null is what gets
            // returned.
            ISaleOrder ret = null;
            var tservice = GetService<ISAPISaleOrderTemplateService>();
            var template = tservice.GetItemById(ds, action.TemplateId);
            if (template != null)
            {
                ret = tservice.CreateEventFromTemplate(template);
                // Clears the template link on the new order, so it is not tied back to its source
                // template.
                ret.SourceTemplateId = null;
                ret.DateOccurred = dateOccured;
                // A custom number replaces the event id only when the action asks for one;
                // otherwise the id set by CreateEventFromTemplate is kept.
                if (action.UseCustomNumber) ret.EventId = action.CustomNumber;
            }
            return ret;
        }

        public override IEnumerable<int> GetSchedulesByTemplateId(IDataSession ds, int templateId)
        {
            // Keeps the actions whose TemplateId matches and returns the first schedule id of
            // each; actions for template 7 on schedules 3 and 5 give {3, 5}. Any matching action
            // with no ScheduleAction entries makes First throw, and one that is not a
            // CreateSaleOrderFromTemplateAction makes Cast throw. Nothing runs until the result is
            // enumerated, so the session must still be open then. Repeated schedule ids are not
            // removed.
            return Repository.GetAllItemsE((IUnitOfWork)ds).Where(a => a.TemplateId == templateId).Cast<CreateSaleOrderFromTemplateAction>().Select(a => a.ScheduleAction.First().ScheduleId);
        }
    }
}
