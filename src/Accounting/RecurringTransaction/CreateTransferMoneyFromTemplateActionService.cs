/*
 * Creates a transfer money event from a stored transfer template when a recurring schedule fires,
 * and reports which schedules use a template. The public PerformAction overloads differ only in
 * whether they ignore warnings and hand back validation results. Both reach the base InsertItem
 * through one private method, using the transfer money event and its service. ValidateAction calls
 * the base Validate with that same pair. CreateEvent supplies the event that both paths work on.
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
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// Registers the service for the global product and region and exposes its action service
    /// contract as an endpoint.
    /// </summary>
    [RegisterProfiledType(typeof(ICreateTransferMoneyFromTemplateActionService), ProductCode.Global, ComplianceRegion.Global)]
    [EndpointContract(typeof(ICreateTransferMoneyFromTemplateActionService))]
    public class CreateTransferMoneyFromTemplateActionService : ActionServiceBase<ICreateTransferMoneyFromTemplateAction, ISAPICreateTransferMoneyFromTemplateAction>, ISAPICreateTransferMoneyFromTemplateActionService
    {
        public CreateTransferMoneyFromTemplateActionService(ICompanyFile cf) : base(cf)
        { }

        /// <summary>
        /// The declared return type is the general business event base, even though the inserted
        /// entity is a transfer money event.
        /// </summary>
        public IBusinessEventBase PerformAction(IDataSession ds, ICreateTransferMoneyFromTemplateAction action, DateTime dateOccured)
        {
            // This local only receives the out results; passing true means warnings never stop the
            // transfer from being recorded.
            IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> resultSetLocal;
            return PerformAction(ds, action, dateOccured, out resultSetLocal, true);
        }

        /// <summary>
        /// Passes false so that warnings are not ignored and the caller can inspect them in the
        /// returned results.
        /// </summary>
        public IBusinessEventBase PerformAction(IDataSession ds, ICreateTransferMoneyFromTemplateAction action, DateTime dateOccured, out IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> validationResults)
        {
            return PerformAction(ds, action, dateOccured, out validationResults, false);
        }

        /// <summary>
        /// Where both public overloads meet; it fixes the entity as ITransferMoneyEvent and the
        /// service as its event service.
        /// </summary>
        private IBusinessEventBase PerformAction(IDataSession ds, ICreateTransferMoneyFromTemplateAction action, DateTime dateOccured, out IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> validationResults, bool ignoreWarnings)
        {
            return InsertItem<ITransferMoneyEvent, ISAPITransferMoneyEventService>(ds, action, dateOccured, out validationResults, ignoreWarnings);
        }

        public override bool ValidateAction(IDataSession ds, ICreateTransferMoneyFromTemplateAction action, DateTime dateOccurred, out IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> validationResults)
        {
            // Uses the same entity and service types as the insert, so validation covers the
            // transfer that PerformAction would record.
            return Validate<ITransferMoneyEvent, ISAPITransferMoneyEventService>(ds, action, dateOccurred, out validationResults);
        }

        protected internal override IAggregateRoot CreateEvent(IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccured)
        {
            // Remains null, and is returned as null, when the template lookup finds nothing.
            ITransferMoneyEvent ret = null;
            var tservice = GetService<ISAPITransferMoneyTemplateService>();
            // Unlike the sale services, this template lookup takes no data session.
            var template = tservice.GetItemById(action.TemplateId);
            if (template != null)
            {
                ret = tservice.CreateEventFromTemplate(template);
                // Clears SourceTemplateId, so the created transfer does not reference the
                // template.
                ret.SourceTemplateId = null;
                ret.DateOccurred = dateOccured;
                // Overrides the event id with CustomNumber only when UseCustomNumber is set.
                if (action.UseCustomNumber) ret.EventId = action.CustomNumber;
            }
            return ret;
        }

        public override IEnumerable<int> GetSchedulesByTemplateId(IDataSession ds, int templateId)
        {
            // Returns the first schedule id of every action whose TemplateId matches; actions for
            // template 4 on schedules 2 and 9 give {2, 9}. Items are cast to
            // CreateTransferMoneyEventFromTemplateAction, so any other type throws, and First
            // throws when an action has no ScheduleAction. Evaluation waits until enumeration, and
            // duplicates are kept.
            return Repository.GetAllItemsE((IUnitOfWork)ds).Where(a => a.TemplateId == templateId).Cast<CreateTransferMoneyEventFromTemplateAction>().Select(a => a.ScheduleAction.First().ScheduleId);
        }
    }
}
