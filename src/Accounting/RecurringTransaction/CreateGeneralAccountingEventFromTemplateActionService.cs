/*
 * Turns a recurring-transaction action into a general accounting event copied from a stored
 * template. Both public PerformAction overloads forward to a private overload that passes the
 * IGeneralAccountingEvent and ISAPIGeneralAccountingEventService types to the base InsertItem.
 * Unlike the cash services, the overloads return IGeneralAccountingEvent, not IBaseTransferEvent.
 * ValidateAction passes the same type pair to the base Validate. CreateEvent builds the event from
 * the template, and GetSchedulesByTemplateId finds the schedules of actions that use a given
 * template.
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
    [RegisterProfiledType(typeof(ICreateGeneralAccountingEventFromTemplateActionService), ProductCode.Huxley, ComplianceRegion.NotApplicable)]
    [EndpointContract(typeof(ICreateGeneralAccountingEventFromTemplateActionService))]
    public class CreateGeneralAccountingEventFromTemplateActionService : ActionServiceBase<ICreateGeneralAccountingEventFromTemplateAction, API.Entities.ISAPICreateGeneralAccountingEventFromTemplateAction>, 
        ISAPICreateGeneralAccountingEventFromTemplateActionService
    {
        #region Constructor

        public CreateGeneralAccountingEventFromTemplateActionService(ICompanyFile cf)
            : base(cf)
        {
        }

        #endregion

        public IGeneralAccountingEvent PerformAction(IDataSession ds, ICreateGeneralAccountingEventFromTemplateAction action, DateTime dateOccured)
        {
            // Discarded; this overload passes true so warnings are ignored, and it returns only
            // the event.
            IEnumerable<IValidationResult> validationResults;
            return PerformAction(ds, action, dateOccured, out validationResults, true);        
        }
        public IGeneralAccountingEvent PerformAction(IDataSession ds, ICreateGeneralAccountingEventFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> validationResults)
        {
            // Passes false so warnings are not ignored, and exposes the validation results to the
            // caller.
            return PerformAction(ds, action, dateOccured, out validationResults, false);
        }

        private IGeneralAccountingEvent PerformAction(IDataSession ds, ICreateGeneralAccountingEventFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            return InsertItem<IGeneralAccountingEvent, ISAPIGeneralAccountingEventService>(ds, action, dateOccured, out validationResults, ignoreWarnings);
        }

        public override bool ValidateAction(IDataSession ds, ICreateGeneralAccountingEventFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults)
        {
            return Validate<IGeneralAccountingEvent, ISAPIGeneralAccountingEventService>(ds, action, dateOccurred, out validationResults);
        }

        protected internal override IAggregateRoot CreateEvent(IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccured)
        {
            // If GetItemById returns null for action.TemplateId, this null is returned and no
            // event is built.
            IGeneralAccountingEvent resultEvent = null;
            var service = GetService<ISAPIGeneralAccountingEventTemplateService>();
            var actionEvent = service.GetItemById(ds, action.TemplateId);
            if (actionEvent != null)
            {
                resultEvent = service.CreateEventFromTemplate(actionEvent);
                // The new event is detached from its template by clearing this id; its date then
                // comes from dateOccured, not from the template.
                resultEvent.SourceTemplateId = null;
                resultEvent.DateOccurred = dateOccured;
                // Only when UseCustomNumber is set does CustomNumber replace the EventId produced
                // by the template copy.
                if (action.UseCustomNumber)
                {
                    resultEvent.EventId = action.CustomNumber;
                }
            }

            return resultEvent;
        }

        public override IEnumerable<int> GetSchedulesByTemplateId(IDataSession ds, int templateId)
        {
            // Nothing runs until the caller enumerates the result, so ds must still be open then.
            // Cast throws unless each matching item is a
            // CreateGeneralAccountingEventFromTemplateAction, and First throws on an empty
            // ScheduleAction. Each action yields only its first schedule's id; two actions sharing
            // template 4 and schedule 9 give 9 twice.
            return Repository.GetAllItemsE(ds)
                .Where(a => a.TemplateId == templateId)
                .Cast<CreateGeneralAccountingEventFromTemplateAction>()
                .Select(a => a.ScheduleAction.First().ScheduleId);
        }
    }
}
