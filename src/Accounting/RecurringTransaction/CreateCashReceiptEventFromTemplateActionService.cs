/*
 * Turns a recurring-transaction action into a cash receipt event copied from a stored template.
 * Both public PerformAction overloads end in a private overload that passes the ICashReceiptEvent
 * and ISAPICashReceiptEventService types to the base InsertItem. ValidateAction passes the same
 * pair to the base Validate, so validation and insertion target the same event type. CreateEvent
 * is the override that builds the event from the template, and GetSchedulesByTemplateId lists the
 * schedules whose actions point at a given template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    [RegisterProfiledType(typeof (ICreateCashReceiptEventFromTemplateActionService), ProductCode.Huxley, ComplianceRegion.NotApplicable)]
    [EndpointContract(typeof (ICreateCashReceiptEventFromTemplateActionService))]
    public class CreateCashReceiptEventFromTemplateActionService : ActionServiceBase<ICreateCashReceiptEventFromTemplateAction, API.Entities.ISAPICreateCashReceiptEventFromTemplateAction>,
        ISAPICreateCashReceiptEventFromTemplateActionService
    {
        #region Constructor

        public CreateCashReceiptEventFromTemplateActionService(ICompanyFile cf)
            : base(cf)
        {
        }

        #endregion

        public IBaseTransferEvent PerformAction(IDataSession ds, ICreateCashReceiptEventFromTemplateAction action, DateTime dateOccured)
        {
            // Never read; passing true means warnings are ignored, and the caller of this overload
            // sees only the returned event.
            IEnumerable<IValidationResult> validationResults;
            return PerformAction(ds, action, dateOccured, out validationResults, true);
        }

        public IBaseTransferEvent PerformAction(IDataSession ds, ICreateCashReceiptEventFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> validationResults)
        {
            // Passing false keeps warnings in force, and the caller receives the results through
            // the out parameter.
            return PerformAction(ds, action, dateOccured, out validationResults, false);
        }

        private IBaseTransferEvent PerformAction(IDataSession ds, ICreateCashReceiptEventFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            return InsertItem<ICashReceiptEvent, ISAPICashReceiptEventService>(ds, action, dateOccured, out validationResults, ignoreWarnings);
        }

        public override bool ValidateAction(IDataSession ds, ICreateCashReceiptEventFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults)
        {           
            return Validate<ICashReceiptEvent, ISAPICashReceiptEventService>(ds, action, dateOccurred, out validationResults);
        }

        protected internal override IAggregateRoot CreateEvent(IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccured)
        {
            // Remains null if the template service finds nothing for action.TemplateId, and that
            // null is what the method returns.
            ICashReceiptEvent resultEvent = null;
            var service = GetService<ISAPICashReceiptEventTemplateService>();
            var actionEvent = service.GetItemById(ds, action.TemplateId);
            if (actionEvent != null)
            {
                resultEvent = service.CreateEventFromTemplate(actionEvent);
                // The copy must not point back at its template, so the link is cleared;
                // dateOccured always overwrites the template's date.
                resultEvent.SourceTemplateId = null;
                resultEvent.DateOccurred = dateOccured;
                // With UseCustomNumber false, EventId keeps whatever value CreateEventFromTemplate
                // gave it.
                if (action.UseCustomNumber)
                {
                    resultEvent.EventId = action.CustomNumber;
                }
                
            }

            return resultEvent;
        }

        public override IEnumerable<int> GetSchedulesByTemplateId(IDataSession ds, int templateId)
        {
            // The query is deferred until enumerated, so ds must stay usable until then. Every
            // matching item must be a CreateCashReceiptEventFromTemplateAction, or Cast throws,
            // and must have at least one ScheduleAction, or First throws. Only the first schedule
            // of each action is reported, so three actions on one template give three ids.
            return Repository.GetAllItemsE(ds)
                .Where(a => a.TemplateId == templateId)
                .Cast<CreateCashReceiptEventFromTemplateAction>()
                .Select(a => a.ScheduleAction.First().ScheduleId);
        }
    }
}
