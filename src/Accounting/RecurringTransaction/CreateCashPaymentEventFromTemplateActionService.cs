/*
 * Turns a recurring-transaction action into a cash payment event built from a stored template.
 * Both public PerformAction overloads funnel into one private overload, which passes the
 * ICashPaymentEvent and ISAPICashPaymentEventService types to the base InsertItem. ValidateAction
 * passes the same type pair to the base Validate. CreateEvent is the override that loads the
 * template and stamps the date and optional number onto the copy. GetSchedulesByTemplateId maps a
 * template id to the schedules of the actions that use it.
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
    [RegisterProfiledType(typeof (ICreateCashPaymentEventFromTemplateActionService), ProductCode.Huxley, ComplianceRegion.NotApplicable)]
    [EndpointContract(typeof(ICreateCashPaymentEventFromTemplateActionService))]
    public class CreateCashPaymentEventFromTemplateActionService : ActionServiceBase<ICreateCashPaymentEventFromTemplateAction, API.Entities.ISAPICreateCashPaymentEventFromTemplateAction>,
        ISAPICreateCashPaymentEventFromTemplateActionService
    {
        #region Constructor

        public CreateCashPaymentEventFromTemplateActionService(ICompanyFile cf)
            : base(cf)
        {
        }

        #endregion

        public IBaseTransferEvent PerformAction(IDataSession ds, ICreateCashPaymentEventFromTemplateAction action, DateTime dateOccurred)
        {
            // The results are thrown away, so callers of this overload get only the event; true is
            // passed so warnings are ignored.
            IEnumerable<IValidationResult> validationResults;
            return PerformAction(ds, action, dateOccurred, out validationResults, true);            
        }

        public IBaseTransferEvent PerformAction(IDataSession ds, ICreateCashPaymentEventFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults)
        {
            // This overload hands the results back to the caller and passes false, so warnings are
            // not ignored.
            return PerformAction(ds, action, dateOccurred, out validationResults, false); 
        }

        private IBaseTransferEvent PerformAction(IDataSession ds, ICreateCashPaymentEventFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            return InsertItem <ICashPaymentEvent, ISAPICashPaymentEventService>(ds, action, dateOccurred, out validationResults, ignoreWarnings);
        }

        public override bool ValidateAction(IDataSession ds, ICreateCashPaymentEventFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults)
        {
            return Validate<ICashPaymentEvent, ISAPICashPaymentEventService>(ds, action, dateOccurred, out validationResults);
        }

        protected internal override IAggregateRoot CreateEvent(IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccured)
        {
            // Stays null when no template has the given TemplateId, so the method then returns
            // null rather than throwing.
            ICashPaymentEvent resultEvent = null;
            var service = GetService<ISAPICashPaymentEventTemplateService>();
            var actionEvent = service.GetItemById(ds, action.TemplateId);
            if (actionEvent != null)
            {
                resultEvent = service.CreateEventFromTemplate(actionEvent);
                // Cleared so the new event keeps no link back to its template; the date and, if
                // requested, the custom number then replace the template's values.
                resultEvent.SourceTemplateId = null;
                resultEvent.DateOccurred = dateOccured;
                if (action.UseCustomNumber)
                {
                    resultEvent.EventId = action.CustomNumber;
                }
            }

            return resultEvent;
        }

        public override IEnumerable<int> GetSchedulesByTemplateId(IDataSession ds, int templateId)
        {
            // Lazy: the filter and projection run only when the caller enumerates, so ds must
            // still be usable then. Cast throws if an item is not a
            // CreateCashPaymentEventFromTemplateAction, and First throws if an action's
            // ScheduleAction is empty. For example, two actions on template 7 give two schedule
            // ids, with duplicates kept.
            return Repository.GetAllItemsE(ds)
                .Where(a => a.TemplateId == templateId)
                .Cast<CreateCashPaymentEventFromTemplateAction>()
                .Select(a => a.ScheduleAction.First().ScheduleId);
        }
    }
}
