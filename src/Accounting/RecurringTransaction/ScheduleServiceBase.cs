/*
 * Runs recurring-transaction schedules: it loads a schedule, executes its template actions through
 * services chosen per action type to create accounting records, and then advances the schedule to
 * its next due date. PerformScheduleAction opens a data session and calls PerformAction, which
 * creates at most one record. Only when a record is created does it call PerformReschedule, which
 * stamps LastPosted and moves the due date by Frequency before the session is submitted.
 * ValidateActions checks a schedule's actions against a dictionary loaded in advance without
 * creating anything. PerformActions either creates records or returns a prompt-to-post summary.
 * Each result becomes an EventCreatedFromTemplate through the CreateEventSummary overloads.
 */
using VALNEVIK.Huxley.API.Services.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core.Validation.Business;
using VALNEVIK.Huxley.API.Core.Validation.Validators;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Repositories.RecurringTransactions;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.ValidationHelpers;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// Generic base for schedule services. TINT derives from TAggregateRoot and is cloneable to
    /// itself. GetNewItem casts incoming schedules to TINT so the repository can duplicate them,
    /// and that cast throws InvalidCastException for any TAggregateRoot that is not a TINT.
    /// </summary>
    public abstract class ScheduleServiceBase<TAggregateRoot, TINT>
        : BusinessObjectService<TAggregateRoot, TINT>, IScheduleServiceBase<TAggregateRoot>
        where TAggregateRoot : class, ISchedule
        where TINT : TAggregateRoot, ICloneable<TINT>
    {
        /// <summary>
        /// Each derived service implements this to run schedules due by dueDate; the warning
        /// callback and user id go only to that implementation, and nothing in this base class
        /// calls it.
        /// </summary>
        public abstract IEnumerable<IEventCreatedFromTemplate> PerformScheduleActions(DateTime dueDate, WarningsConfirmationDelegate warningCallback, int userId);

        /// <summary>
        /// CompanyFile, set by the base service from cf, is used throughout to open data sessions
        /// and to create the per-action services.
        /// </summary>
        protected ScheduleServiceBase(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Runs one schedule with warnings ignored: the action services are called through their
        /// overload without validation output, the results are discarded, and the summary is
        /// returned whatever was reported.
        /// </summary>
        public virtual IEventCreatedFromTemplate PerformScheduleAction(int scheduleId, DateTime dateOccurred)
        {
            IEnumerable<IValidationResult> validationResults;

            return PerformScheduleAction(scheduleId, dateOccurred, out validationResults, true);
        }

        /// <summary>
        /// Runs one schedule with validation: the action service's results come back to the caller,
        /// and the summary is replaced by null when any result has Error severity.
        /// </summary>
        public virtual IEventCreatedFromTemplate PerformScheduleAction(int scheduleId, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults)
        {
            return PerformScheduleAction(scheduleId, dateOccurred, out validationResults, false);
        }

        /// <summary>
        /// Shared body of both public overloads; ignoreWarnings selects which service overload
        /// creates the record and also whether Error results suppress the return value.
        /// </summary>
        private IEventCreatedFromTemplate PerformScheduleAction(int scheduleId, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            var newEvent = PerformScheduleActionTask(scheduleId, dateOccurred, out validationResults, ignoreWarnings);

            // PerformScheduleActionTask has already submitted the session, including any
            // reschedule, by the time this check runs, so an Error result changes only the return
            // value and other severities never change it. With ignoreWarnings true the results are
            // the empty sequence that PerformAction set.
            if (!ignoreWarnings && validationResults.Any(x=>x.Severity == Severity.Error))
            {
                return null;
            }

            return newEvent;
        }

        /// <summary>
        /// Owns the data session for one run: loads the schedule, creates at most one record,
        /// reschedules only if a record was made, and submits. The using block disposes the session
        /// even if an action throws.
        /// </summary>
        private IEventCreatedFromTemplate PerformScheduleActionTask(int scheduleId, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            IEventCreatedFromTemplate newEvent;

            using (var ds = CompanyFile.GetSummaryDataSession())
            {
                // A missing schedule is passed on as null; PerformAction returns null for it, so
                // this method changes nothing before the submit.
                var schedule = GetItemById(ds, scheduleId);

                newEvent = PerformAction(ds, schedule, dateOccurred, out validationResults, ignoreWarnings);

                // If no action produced a record, the due date, LastPosted and RemainingTimes all
                // stay unchanged.
                if (newEvent != null)
                {
                    // Sets LastPosted to dateOccurred and advances the due date on the loaded
                    // schedule; the submit below persists both.
                    PerformReschedule(schedule, dateOccurred);

                    // PerformReschedule has just set LastPosted to dateOccurred for periodic
                    // schedules, so a run with dateOccurred D returns a summary whose LastPosted
                    // is D. For non-periodic schedules the summary keeps the null LastPosted that
                    // CreateEventSummary gave it.
                    if (schedule is IPeriodicSchedule)
                    {
                        if (((IPeriodicSchedule)schedule).LastPosted.HasValue)
                            newEvent.LastPosted = ((IPeriodicSchedule)schedule).LastPosted.Value;
                    }
                }

                // Persists the schedule changes. Each create branch in PerformAction has already
                // submitted its own record through this same session.
                ds.SubmitChanges();
            }

            return newEvent;
        }

        /// <summary>
        /// Reschedules each listed schedule in the caller's session without running any actions and
        /// without submitting, so the caller owns the commit. An empty id list does nothing.
        /// Otherwise dateOccurred must have a value, because Nullable.Value throws
        /// InvalidOperationException when it is empty. An id that loads a non-periodic schedule
        /// makes the cast throw InvalidCastException, while an id that loads null passes through
        /// PerformReschedule unchanged.
        /// </summary>
        public virtual void Reschedule(IDataSession ds, IEnumerable<int> scheduleIds, DateTime? dateOccurred)
        {
            foreach (var scheduleId in scheduleIds)
            {
                var schedule = (IPeriodicSchedule)GetItemById(ds, scheduleId);

                PerformReschedule(schedule, dateOccurred.Value);
            }
        }

        /// <summary>
        /// Returns a repository-made copy of a schedule, with LastPosted cleared on periodic copies
        /// so the copy starts with no posting date. The result is null if the duplicate is not a
        /// TAggregateRoot.
        /// </summary>
        public TAggregateRoot GetNewItem(TAggregateRoot schedule)
        {
            // GetDuplicateItem takes a TINT, hence the cast; a schedule that is not a TINT throws
            // InvalidCastException here.
            var duplicate = Repository.GetDuplicateItem((TINT)schedule);

            if(duplicate is ISAPIPeriodicSchedule)
            {
                ((ISAPIPeriodicSchedule)duplicate).LastPosted = null;
            }

            return duplicate as TAggregateRoot;
        }

        /// <summary>
        /// Validates every action of a schedule without creating anything, looking each one up in a
        /// dictionary the caller filled in advance. It returns false if any action's service
        /// reports failure but keeps validating the rest, so all results are gathered. An empty
        /// action list returns true with no results, and an action id missing from the dictionary
        /// throws KeyNotFoundException.
        /// </summary>
        protected bool ValidateActions(IDataSession ds, ISchedule schedule, DateTime dateOccurred,
            IDictionary<int, ICreateFromTemplateAction> actions, out IEnumerable<IValidationResult> results)
        {
            var resultsList = new List<IValidationResult>();

            var success = true;

            // Actions are validated in the order the schedule lists them, and their results are
            // appended in that same order.
            foreach (var actionId in schedule.Actions)
            {
                var action = actions[actionId];

                // Dispatch is on the exact runtime type, so a subclass of a listed type or any
                // other type, such as a prompt-to-post action, matches no branch and is skipped
                // without affecting success.
                if (action.GetType() == typeof(CreateCashPaymentEventFromTemplateAction))
                {
                    // Each branch names three types: the ISAPI service view that exposes
                    // ValidateAction, the service interface the application creates, and the
                    // action interface the action is cast to. This first branch uses the ISAPI
                    // interface for both service roles.
                    ValidateAction<ISAPICreateCashPaymentEventFromTemplateActionService,
                        ISAPICreateCashPaymentEventFromTemplateActionService, ICreateCashPaymentEventFromTemplateAction>(ds, action, dateOccurred, ref success, resultsList);
                }
                else if (action.GetType() == typeof(CreateCashReceiptEventFromTemplateAction))
                {
                    ValidateAction<ISAPICreateCashReceiptEventFromTemplateActionService,
                        ICreateCashReceiptEventFromTemplateActionService, ICreateCashReceiptEventFromTemplateAction>(ds, action, dateOccurred, ref success, resultsList);
                }
                else if (action.GetType() == typeof(CreateGeneralAccountingEventFromTemplateAction))
                {
                    ValidateAction<ISAPICreateGeneralAccountingEventFromTemplateActionService,
                        ICreateGeneralAccountingEventFromTemplateActionService, ICreateGeneralAccountingEventFromTemplateAction>(ds, action, dateOccurred, ref success, resultsList);
                }
                else if (action.GetType() == typeof(CreatePurchaseEventFromTemplateAction))
                {
                    ValidateAction<ISAPICreatePurchaseEventFromTemplateActionService,
                        ICreatePurchaseEventFromTemplateActionService, ICreatePurchaseEventFromTemplateAction>(ds, action, dateOccurred, ref success, resultsList);
                }
                else if (action.GetType() == typeof(CreatePurchaseOrderFromTemplateAction))
                {
                    ValidateAction<ISAPICreatePurchaseOrderFromTemplateActionService,
                        ICreatePurchaseOrderFromTemplateActionService, ICreatePurchaseOrderFromTemplateAction>(ds, action, dateOccurred, ref success, resultsList);
                }
                else if (action.GetType() == typeof(CreatePurchaseQuoteFromTemplateAction))
                {
                    ValidateAction<ISAPICreatePurchaseQuoteFromTemplateActionService,
                        ICreatePurchaseQuoteFromTemplateActionService, ICreatePurchaseQuoteFromTemplateAction>(ds, action, dateOccurred, ref success, resultsList);
                }
                else if (action.GetType() == typeof(CreateSaleEventFromTemplateAction))
                {
                    ValidateAction<ISAPICreateSaleEventFromTemplateActionService,
                        ICreateSaleEventFromTemplateActionService, ICreateSaleEventFromTemplateAction>(ds, action, dateOccurred, ref success, resultsList);
                }
                else if (action.GetType() == typeof(CreateSaleOrderFromTemplateAction))
                {
                    ValidateAction<ISAPICreateSaleOrderFromTemplateActionService,
                        ICreateSaleOrderFromTemplateActionService, ICreateSaleOrderFromTemplateAction>(ds, action, dateOccurred, ref success, resultsList);
                }
                else if (action.GetType() == typeof(CreateSaleQuoteFromTemplateAction))
                {
                    ValidateAction<ISAPICreateSaleQuoteFromTemplateActionService,
                        ICreateSaleQuoteFromTemplateActionService, ICreateSaleQuoteFromTemplateAction>(ds, action, dateOccurred, ref success, resultsList);
                }
                else if (action.GetType() == typeof(CreateTransferMoneyEventFromTemplateAction))
                {
                    ValidateAction<ISAPICreateTransferMoneyFromTemplateActionService,
                        ICreateTransferMoneyFromTemplateActionService, ICreateTransferMoneyFromTemplateAction>(ds, action, dateOccurred, ref success, resultsList);
                }
            }

            results = resultsList;

            return success;
        }

        /// <summary>
        /// Creates a new service instance through the application by TService, casts it to its
        /// TISAPIService view and validates one action. The outcome is folded into success and any
        /// results are appended. The cast to TAction throws if the action does not implement it.
        /// </summary>
        private void ValidateAction<TISAPIService, TService, TAction>(IDataSession ds, ICreateFromTemplateAction action, DateTime dateOccurred, ref bool success, List<IValidationResult> resultsList)
            where TISAPIService : TService, ISAPIActionServiceBase<TAction>
            where TService : IService
            where TAction : class, ICreateFromTemplateAction
        {
            IEnumerable<IValidationResult> results;

            var isapiService = (TISAPIService)CompanyFile.Application.CreateService<TService>(CompanyFile);

            // On bool, &= evaluates the right side every time, so validation still runs after an
            // earlier failure; outcomes true, false, true leave success false.
            success &= isapiService.ValidateAction(ds, (TAction)action, dateOccurred, out results);

            // A service may leave results null; this check skips AddRange in that case, since
            // AddRange throws ArgumentNullException on null.
            if (results != null)
            {
                resultsList.AddRange(results);
            }
        }

        /// <summary>
        /// Runs a schedule's actions, loading each action from the data session by id, and returns
        /// the first summary produced, or null.
        /// </summary>
        protected IEventCreatedFromTemplate PerformActions(IDataSession ds, ISchedule schedule, DateTime dateOccurred)
        {
            return PerformActionsBase(ds, schedule, dateOccurred, actionId => CompanyFile.Application.CreateService<ISAPICreateFromTemplateActionService>(CompanyFile).GetItemById(ds, actionId));
        }

        // WARNING!: Hack to allow the UI to use this method using a cached Action dictionary obtained in batch
        // to avoid many DB roundtrips.
        protected IEventCreatedFromTemplate PerformActions(IDataSession ds, ISchedule schedule, DateTime dateOccurred, Func<int, ICreateFromTemplateAction> getActionFunc)
        {
            // getActionFunc is called once per action id, in schedule order, and must return a
            // non-null action, because the dispatch below calls GetType on it.
            return PerformActionsBase(ds, schedule, dateOccurred, getActionFunc);
        }

        /// <summary>
        /// Walks the schedule's action ids in order and stops at the first action that yields a
        /// result. Create-type actions build and submit a record through their service and return a
        /// RequestPosted summary with its id. Prompt-type actions only load their template and
        /// return a RequestPosting summary with id 0 for the user to post. The loop moves on when a
        /// service returns null, a template is missing or no branch matches the exact type, and it
        /// returns null if no action yields a result.
        /// </summary>
        private IEventCreatedFromTemplate PerformActionsBase(IDataSession ds, ISchedule schedule, DateTime dateOccurred, Func<int, ICreateFromTemplateAction> getActionFunc)
        {
            foreach (var actionId in schedule.Actions)
            {
                // Branches compare exact types, so a derived action type falls through all of
                // them; a null action throws NullReferenceException at the first GetType call.
                var action = getActionFunc.Invoke(actionId);

                // Create events
                if (action.GetType() == typeof(CreateCashPaymentEventFromTemplateAction))
                {
                    // The service is created through its ICreate interface and cast to the ISAPI
                    // interface, which exposes the PerformAction overload taking the session.
                    ICashPaymentEvent obj = (ICashPaymentEvent)((ISAPICreateCashPaymentEventFromTemplateActionService)CompanyFile.Application.CreateService<ICreateCashPaymentEventFromTemplateActionService>(CompanyFile))
                        .PerformAction(ds, (ICreateCashPaymentEventFromTemplateAction)action, dateOccurred);

                    ((IUnitOfWork)ds).SubmitChanges();

                    // The session is submitted before the null check, so the submit runs whether
                    // or not a record came back. The summary amount is the net amount plus the
                    // effective tax, e.g. 100 + 10 gives 110.
                    if (obj != null) return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId, ActionTemplateType.CreateCashPaymentEvent, schedule.Name,
                        obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action.GetType() == typeof(CreateCashReceiptEventFromTemplateAction))
                {
                    ICashReceiptEvent obj =
                        (ICashReceiptEvent)((ISAPICreateCashReceiptEventFromTemplateActionService)CompanyFile.Application.CreateService<ICreateCashReceiptEventFromTemplateActionService>(CompanyFile)).
                            PerformAction(ds,
                                (ICreateCashReceiptEventFromTemplateAction)action, dateOccurred);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null) return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                        ActionTemplateType.CreateCashReceiptEvent,
                        schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action.GetType() == typeof(CreateGeneralAccountingEventFromTemplateAction))
                {
                    IGeneralAccountingEvent obj =
                        ((ISAPICreateGeneralAccountingEventFromTemplateActionService)CompanyFile.Application.CreateService<ICreateGeneralAccountingEventFromTemplateActionService>(
                            CompanyFile)).PerformAction(ds,
                                (ICreateGeneralAccountingEventFromTemplateAction)action, dateOccurred);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                    {
                        decimal? amount = null;
                        // The amount comes from the first line only; e.g. lines of 250 and -250
                        // report 250. With null or empty Lines, or a null first amount, amount
                        // stays null and the summary's Amount is left as constructed.
                        if (obj.Lines != null && obj.Lines.Count > 0 && obj.Lines[0].Amount != null)
                        {
                            amount = obj.Lines[0].Amount.Value;
                        }

                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreateGeneralAccountingEvent,
                            schedule.Name, amount);
                    }
                }
                // The purchase, order, quote and sale branches below follow the cash payment
                // pattern: submit first, then report net amount plus effective tax.
                if (action.GetType() == typeof(CreatePurchaseEventFromTemplateAction))
                {
                    IPurchaseEvent obj =
                        (IPurchaseEvent)((ISAPICreatePurchaseEventFromTemplateActionService)CompanyFile.Application.CreateService<ICreatePurchaseEventFromTemplateActionService>(
                            CompanyFile)).PerformAction(ds,
                                (ICreatePurchaseEventFromTemplateAction)action, dateOccurred);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreatePurchaseEvent,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action.GetType() == typeof(CreatePurchaseOrderFromTemplateAction))
                {
                    IPurchaseOrder obj =
                        ((ISAPICreatePurchaseOrderFromTemplateActionService)CompanyFile.Application.CreateService<ICreatePurchaseOrderFromTemplateActionService>(
                            CompanyFile)).PerformAction(ds,
                                (ICreatePurchaseOrderFromTemplateAction)action, dateOccurred);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreatePurchaseOrder,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action.GetType() == typeof(CreatePurchaseQuoteFromTemplateAction))
                {
                    IPurchaseQuote obj =
                        ((ISAPICreatePurchaseQuoteFromTemplateActionService)CompanyFile.Application.CreateService<ICreatePurchaseQuoteFromTemplateActionService>(
                            CompanyFile)).PerformAction(ds,
                                (ICreatePurchaseQuoteFromTemplateAction)action, dateOccurred);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreatePurchaseQuote,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action.GetType() == typeof(CreateSaleEventFromTemplateAction))
                {
                    ISaleEvent obj =
                        (ISaleEvent)((ISAPICreateSaleEventFromTemplateActionService)CompanyFile.Application.CreateService<ICreateSaleEventFromTemplateActionService>(CompanyFile)).
                            PerformAction(ds, (ICreateSaleEventFromTemplateAction)action, dateOccurred);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreateSaleEvent,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }

                if (action.GetType() == typeof(CreateSaleOrderFromTemplateAction))
                {
                    ISaleOrder obj =
                        ((ISAPICreateSaleOrderFromTemplateActionService)CompanyFile.Application.CreateService<ICreateSaleOrderFromTemplateActionService>(CompanyFile)).
                            PerformAction(ds, (ICreateSaleOrderFromTemplateAction)action, dateOccurred);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreateSaleOrder,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }

                if (action.GetType() == typeof(CreateSaleQuoteFromTemplateAction))
                {
                    ISaleQuote obj =
                        ((ISAPICreateSaleQuoteFromTemplateActionService)CompanyFile.Application.CreateService<ICreateSaleQuoteFromTemplateActionService>(
                            CompanyFile)).
                            PerformAction(ds,
                                (ICreateSaleQuoteFromTemplateAction)action, dateOccurred);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreateSaleQuote,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }

                if (action.GetType() == typeof(CreateTransferMoneyEventFromTemplateAction))
                {
                    ITransferMoneyEvent obj =
                        (ITransferMoneyEvent)((ISAPICreateTransferMoneyFromTemplateActionService)CompanyFile.Application.CreateService<ICreateTransferMoneyFromTemplateActionService>(CompanyFile)).PerformAction(ds, (CreateTransferMoneyEventFromTemplateAction)action, dateOccurred);

                    ((IUnitOfWork)ds).SubmitChanges();

                    // Transfer summaries pass obj.Amount straight through, with no tax added.
                    if (obj != null) return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId, ActionTemplateType.CreateTransferMoneyEvent, schedule.Name, obj.Amount);
                }

                // Open pre-filled
                if (action.GetType() == typeof(PromptUserToCreateCashPaymentEventFromTemplateAction))
                {
                    // Prompt actions create and submit nothing. The template named by TemplateId
                    // is loaded only to confirm it exists and to read its amount; a missing
                    // template lets the loop try the next action.
                    var template = ((ISAPICashPaymentEventTemplateService)CompanyFile.Application.CreateService<ICashPaymentEventTemplateService>(CompanyFile)).GetItemById(ds, action.TemplateId);

                    if (template != null) return CreateEventSummary(AlertType.RequestPosting, ActionTemplateType.CreateCashPaymentEvent, schedule.Name, template.Amount.Value);
                }
                if (action.GetType() == typeof(PromptUserToCreateCashReceiptEventFromTemplateAction))
                {
                    var template = ((ISAPICashReceiptEventTemplateService)CompanyFile.Application.CreateService<ICashReceiptEventTemplateService>(CompanyFile)).GetItemById(ds, action.TemplateId);

                    if (template != null) return CreateEventSummary(AlertType.RequestPosting, ActionTemplateType.CreateCashReceiptEvent, schedule.Name, template.Amount.Value);
                }
                if (action.GetType() == typeof(PromptUserToCreateGeneralAccountingEventFromTemplateAction))
                {
                    var template = ((ISAPIGeneralAccountingEventTemplateService)CompanyFile.Application.CreateService<IGeneralAccountingEventTemplateService>(CompanyFile)).GetItemById(ds, action.TemplateId);

                    // The general accounting template's amount is not read, so this summary
                    // carries no amount.
                    if (template != null) return CreateEventSummary(AlertType.RequestPosting, ActionTemplateType.CreateGeneralAccountingEvent, schedule.Name, null);
                }
                if (action.GetType() == typeof(PromptUserToCreatePurchaseEventFromTemplateAction))
                {
                    var template = ((ISAPIPurchaseEventTemplateService)CompanyFile.Application.CreateService<IPurchaseEventTemplateService>(CompanyFile)).GetItemById(ds, action.TemplateId);

                    if (template != null) return CreateEventSummary(AlertType.RequestPosting, ActionTemplateType.CreatePurchaseEvent, schedule.Name, template.Amount.Value);
                }
                if (action.GetType() == typeof(PromptUserToCreatePurchaseOrderFromTemplateAction))
                {
                    var template = ((ISAPIPurchaseOrderTemplateService)CompanyFile.Application.CreateService<IPurchaseOrderTemplateService>(CompanyFile)).GetItemById(ds, action.TemplateId);

                    if (template != null) return CreateEventSummary(AlertType.RequestPosting, ActionTemplateType.CreatePurchaseOrder, schedule.Name, template.Amount.Value);
                }
                if (action.GetType() == typeof(PromptUserToCreatePurchaseQuoteFromTemplateAction))
                {
                    var template = ((ISAPIPurchaseQuoteTemplateService)CompanyFile.Application.CreateService<IPurchaseQuoteTemplateService>(CompanyFile)).GetItemById(ds, action.TemplateId);

                    if (template != null) return CreateEventSummary(AlertType.RequestPosting, ActionTemplateType.CreatePurchaseQuote, schedule.Name, template.Amount.Value);
                }
                if (action.GetType() == typeof (PromptUserToCreateSaleEventFromTemplateAction))
                {
                    var template = ((ISAPISaleEventTemplateService)CompanyFile.Application.CreateService<ISaleEventTemplateService>(CompanyFile)).GetItemById(ds, action.TemplateId);

                    if (template != null) return CreateEventSummary(AlertType.RequestPosting, ActionTemplateType.CreateSaleEvent, schedule.Name, template.Amount.Value);
                }
                if (action.GetType() == typeof (PromptUserToCreateSaleOrderFromTemplateAction))
                {
                    var template = ((ISAPISaleOrderTemplateService)CompanyFile.Application.CreateService<ISaleOrderTemplateService>(CompanyFile)).GetItemById(ds, action.TemplateId);

                    if (template != null) return CreateEventSummary(AlertType.RequestPosting, ActionTemplateType.CreateSaleOrder, schedule.Name, template.Amount.Value);
                }
                if (action.GetType() == typeof(PromptUserToCreateSaleQuoteFromTemplateAction))
                {
                    var template = ((ISAPISaleQuoteTemplateService)CompanyFile.Application.CreateService<ISaleQuoteTemplateService>(CompanyFile)).GetItemById(ds, action.TemplateId);

                    if (template != null) return CreateEventSummary(AlertType.RequestPosting, ActionTemplateType.CreateSaleQuote, schedule.Name, template.Amount.Value);
                }
                if (action.GetType() == typeof(PromptUserToCreateMoneyTransferEventFromTemplateAction))
                {
                    var template = ((ISAPITransferMoneyTemplateService)CompanyFile.Application.CreateService<ITransferMoneyTemplateService>(CompanyFile)).GetItemById(ds, action.TemplateId);

                    // Transfer templates pass Amount directly, matching the transfer create branch
                    // above.
                    if (template != null) return CreateEventSummary(AlertType.RequestPosting, ActionTemplateType.CreateTransferMoneyEvent, schedule.Name, template.Amount);
                }
            }

            // Reached for an empty action list or when no action produced a record or found its
            // template.
            return null;
        }

        /// <summary>
        /// Creates a record for the first create-type action that yields one;
        /// PerformScheduleActionTask calls it. Unlike PerformActionsBase it matches with is, so
        /// derived action types are included and a null action matches nothing. It has no
        /// prompt-type branches and loads each action by id without the data session. With
        /// ignoreWarnings false, each branch calls the service overload that reports validation
        /// results.
        /// </summary>
        private IEventCreatedFromTemplate PerformAction(IDataSession ds, ISchedule schedule, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // Starts empty so that a null schedule, an empty action list or an ignoreWarnings run
            // still returns a non-null sequence. A branch run with ignoreWarnings false replaces
            // it, so when several actions run, the results are those of the last one that ran.
            validationResults = Enumerable.Empty<IValidationResult>();

            if (schedule == null) return null;

            foreach (var actionId in schedule.Actions)
            {
                // Each iteration creates a fresh ISAPICreateFromTemplateActionService and looks
                // the action up through the ICreateFromTemplateActionService GetItemById, which
                // takes no data session.
                var action =
                    ((ICreateFromTemplateActionService) 
                        CompanyFile.Application.CreateService<ISAPICreateFromTemplateActionService>(CompanyFile)).
                        GetItemById(actionId);

                // Create events
                if (action is CreateCashPaymentEventFromTemplateAction)
                {
                    // Every branch follows one pattern: create the service, call PerformAction
                    // with or without the out parameter, submit the session, and return a
                    // RequestPosted summary if a record came back.
                    var service = (ISAPICreateCashPaymentEventFromTemplateActionService) 
                        CompanyFile.Application.CreateService<ICreateCashPaymentEventFromTemplateActionService>(CompanyFile);

                    // The conditional operator evaluates only one of the two calls, so
                    // validationResults is assigned only on the path that checks warnings.
                    ICashPaymentEvent obj = ignoreWarnings
                        ? (ICashPaymentEvent) service.PerformAction(ds, (ICreateCashPaymentEventFromTemplateAction) action, dateOccurred)
                        : (ICashPaymentEvent) service.PerformAction(ds, (ICreateCashPaymentEventFromTemplateAction) action, dateOccurred, out validationResults);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null) return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId, ActionTemplateType.CreateCashPaymentEvent, schedule.Name,
                        obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action is CreateCashReceiptEventFromTemplateAction)
                {
                    var service = (ISAPICreateCashReceiptEventFromTemplateActionService) 
                        CompanyFile.Application.CreateService<ICreateCashReceiptEventFromTemplateActionService>(CompanyFile);

                    ICashReceiptEvent obj = ignoreWarnings
                        ? (ICashReceiptEvent) service.PerformAction(ds, (ICreateCashReceiptEventFromTemplateAction) action, dateOccurred)
                        : (ICashReceiptEvent) service.PerformAction(ds, (ICreateCashReceiptEventFromTemplateAction)action, dateOccurred, out validationResults);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null) return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                        ActionTemplateType.CreateCashReceiptEvent,
                        schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action is CreateGeneralAccountingEventFromTemplateAction)
                {
                    var service = (ISAPICreateGeneralAccountingEventFromTemplateActionService)
                        CompanyFile.Application.CreateService<ICreateGeneralAccountingEventFromTemplateActionService>(
                            CompanyFile);

                    IGeneralAccountingEvent obj = ignoreWarnings
                        ? service.PerformAction(ds, (ICreateGeneralAccountingEventFromTemplateAction)action, dateOccurred)
                        : service.PerformAction(ds, (ICreateGeneralAccountingEventFromTemplateAction)action, dateOccurred, out validationResults);

                    ((IUnitOfWork)ds).SubmitChanges();

                    // This path passes no amount for general accounting events, while
                    // PerformActionsBase reports the first line's amount.
                    if (obj != null) return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId, ActionTemplateType.CreateGeneralAccountingEvent, schedule.Name, null);
                }
                if (action is CreatePurchaseEventFromTemplateAction)
                {
                    var service = (ISAPICreatePurchaseEventFromTemplateActionService)
                        CompanyFile.Application.CreateService<ICreatePurchaseEventFromTemplateActionService>(
                            CompanyFile);

                    IPurchaseEvent obj = ignoreWarnings
                        ? (IPurchaseEvent) service.PerformAction(ds, (ICreatePurchaseEventFromTemplateAction) action, dateOccurred)
                        : (IPurchaseEvent) service.PerformAction(ds, (ICreatePurchaseEventFromTemplateAction) action, dateOccurred, out validationResults);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreatePurchaseEvent,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action is CreatePurchaseOrderFromTemplateAction)
                {
                    var service = (ISAPICreatePurchaseOrderFromTemplateActionService)
                        CompanyFile.Application.CreateService<ICreatePurchaseOrderFromTemplateActionService>(
                            CompanyFile);

                    IPurchaseOrder obj = ignoreWarnings
                        ? service.PerformAction(ds, (ICreatePurchaseOrderFromTemplateAction)action, dateOccurred)
                        : service.PerformAction(ds, (ICreatePurchaseOrderFromTemplateAction)action, dateOccurred, out validationResults);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreatePurchaseOrder,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action is CreatePurchaseQuoteFromTemplateAction)
                {
                    var service = (ISAPICreatePurchaseQuoteFromTemplateActionService)
                        CompanyFile.Application.CreateService<ICreatePurchaseQuoteFromTemplateActionService>(
                            CompanyFile);

                    IPurchaseQuote obj = ignoreWarnings
                        ? service.PerformAction(ds, (ICreatePurchaseQuoteFromTemplateAction)action, dateOccurred)
                        : service.PerformAction(ds, (ICreatePurchaseQuoteFromTemplateAction)action, dateOccurred, out validationResults);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreatePurchaseQuote,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action is CreateSaleEventFromTemplateAction)
                {
                    var service = (ISAPICreateSaleEventFromTemplateActionService) 
                        CompanyFile.Application.CreateService<ICreateSaleEventFromTemplateActionService>(CompanyFile);

                    ISaleEvent obj = ignoreWarnings
                        ? (ISaleEvent) service.PerformAction(ds, (ICreateSaleEventFromTemplateAction)action, dateOccurred)
                        : (ISaleEvent) service.PerformAction(ds, (ICreateSaleEventFromTemplateAction)action, dateOccurred, out validationResults);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreateSaleEvent,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action is CreateSaleOrderFromTemplateAction)
                {
                    var service = (ISAPICreateSaleOrderFromTemplateActionService)
                        CompanyFile.Application.CreateService<ICreateSaleOrderFromTemplateActionService>(CompanyFile);

                    ISaleOrder obj = ignoreWarnings
                        ? service.PerformAction(ds, (ICreateSaleOrderFromTemplateAction)action, dateOccurred)
                        : service.PerformAction(ds, (ICreateSaleOrderFromTemplateAction)action, dateOccurred, out validationResults);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreateSaleOrder,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action is CreateSaleQuoteFromTemplateAction)
                {
                    var service = (ISAPICreateSaleQuoteFromTemplateActionService)
                        CompanyFile.Application.CreateService<ICreateSaleQuoteFromTemplateActionService>(CompanyFile);

                    ISaleQuote obj
                        = ignoreWarnings
                        ? service.PerformAction(ds, (ICreateSaleQuoteFromTemplateAction)action, dateOccurred)
                        : service.PerformAction(ds, (ICreateSaleQuoteFromTemplateAction)action, dateOccurred, out validationResults);

                    ((IUnitOfWork)ds).SubmitChanges();

                    if (obj != null)
                        return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId,
                            ActionTemplateType.CreateSaleQuote,
                            schedule.Name, obj.Amount.Value + obj.EffectiveTaxAmount.Value);
                }
                if (action is CreateTransferMoneyEventFromTemplateAction)
                {
                    var service = (ISAPICreateTransferMoneyFromTemplateActionService)
                        CompanyFile.Application.CreateService<ICreateTransferMoneyFromTemplateActionService>(CompanyFile);

                    ITransferMoneyEvent obj = ignoreWarnings
                        ? (ITransferMoneyEvent) service.PerformAction(ds, (CreateTransferMoneyEventFromTemplateAction)action, dateOccurred)
                        : (ITransferMoneyEvent) service.PerformAction(ds, (CreateTransferMoneyEventFromTemplateAction)action, dateOccurred, out validationResults);

                    ((IUnitOfWork)ds).SubmitChanges();

                    // The transfer amount is passed without adding tax, as in PerformActionsBase.
                    if (obj != null) return CreateEventSummary(obj.Id, action.NotifyUser, action.NotifyUserId, ActionTemplateType.CreateTransferMoneyEvent, schedule.Name, obj.Amount);
                }
            }

            // A null result here makes PerformScheduleActionTask skip rescheduling.
            return null;
        }

        /// <summary>
        /// Summary for a record that was created: RequestPosted alert, the record's id and the
        /// action's notification settings. LastPosted starts null, and PerformScheduleActionTask
        /// fills it in for periodic schedules.
        /// </summary>
        private static IEventCreatedFromTemplate CreateEventSummary(int id, bool notifyUser, int notifyUserId, ActionTemplateType templateType, string memo, decimal? amount)
        {
            return CreateEventSummary(id, AlertType.RequestPosted, notifyUser, notifyUserId, templateType, memo,
                amount, null);
        }

        /// <summary>
        /// Summary for a prompt-to-post result: RequestPosting alert, id 0 because nothing was
        /// created, and no user notification.
        /// </summary>
        private static IEventCreatedFromTemplate CreateEventSummary(AlertType alert, ActionTemplateType templateType, string memo, decimal? amount)
        {
            return CreateEventSummary(0, alert, false, 0, templateType, memo,
                amount, null);
        }

        /// <summary>
        /// The amount is copied into the existing Amount object only when present, so a null amount
        /// leaves Amount as EventCreatedFromTemplate initialised it.
        /// </summary>
        private static IEventCreatedFromTemplate CreateEventSummary(int id, AlertType alert, bool notifyUser, int notifyUserId, ActionTemplateType templateType, string memo, decimal? amount, DateTime? lastPosted)
        {
            IEventCreatedFromTemplate summary = new EventCreatedFromTemplate(templateType) { EventId = id, Alert = alert, Memo = memo, LastPosted = lastPosted, NotifyUser = notifyUser, NotifyUserId = notifyUserId};

            if (amount.HasValue)
            {
                summary.Amount.Value = amount.Value;
            }

            return summary;
        }

        /// <summary>
        /// Records lastPosted before advancing the schedule. The check tests IPeriodicSchedule but
        /// the write goes through ISAPIPeriodicSchedule, so a periodic schedule that lacks the
        /// second interface makes the cast throw InvalidCastException. Non-periodic schedules go
        /// straight to the overload below, which leaves them unchanged.
        /// </summary>
        protected virtual void PerformReschedule(ISchedule schedule, DateTime lastPosted)
        {
            if (schedule is IPeriodicSchedule)
            {
                ((ISAPIPeriodicSchedule)schedule).LastPosted = lastPosted;
            }

            PerformReschedule(schedule);
        }

        /// <summary>
        /// Advances a periodic schedule's due date by its Frequency and counts down RemainingTimes.
        /// Non-periodic and null schedules return unchanged. Nothing is submitted or saved here.
        /// </summary>
        protected virtual void PerformReschedule(ISchedule schedule)
        {
            if (!(schedule is IPeriodicSchedule))
            {
                return;
            }

            var periodicSchedule = (IPeriodicSchedule)schedule;

            //Rescheduling is dependent on the "Frequency" of the schedule
            switch (periodicSchedule.Frequency)
            {
                // The day-based frequencies pass NextDueDate and a day count to ByDays: 1, 7, 14,
                // 21 and 28 for Daily, Weekly, Fortnightly, Every3Weeks and Every4Weeks. A
                // Frequency with no case leaves the due date unchanged but still reaches the
                // countdown below.
                case ScheduleFrequency.Daily:
                    periodicSchedule.Reschedule(CalculateNextDueDateHelper.ByDays(periodicSchedule.NextDueDate, 1));
                    break;
                case ScheduleFrequency.Weekly:
                    periodicSchedule.Reschedule(CalculateNextDueDateHelper.ByDays(periodicSchedule.NextDueDate, 7));
                    break;
                case ScheduleFrequency.Fortnightly:
                    periodicSchedule.Reschedule(CalculateNextDueDateHelper.ByDays(periodicSchedule.NextDueDate, 14));
                    break;
                case ScheduleFrequency.EveryNDays:
                    // EveryNDays keeps a second date. The new due date is the stored NextDueDate2,
                    // and NextDueDate2 is recomputed by ByMonths from the current NextDueDate,
                    // passed as both dates with 1 month, before Reschedule changes NextDueDate.
                    // NextDueDate2 must have a value or .Value throws InvalidOperationException.
                    DateTime dueDate = periodicSchedule.NextDueDate2.Value;
                    periodicSchedule.NextDueDate2 = CalculateNextDueDateHelper.ByMonths(periodicSchedule.NextDueDate, periodicSchedule.NextDueDate, 1);
                    periodicSchedule.Reschedule(dueDate);
                    break;
                case ScheduleFrequency.Every3Weeks:
                    periodicSchedule.Reschedule(CalculateNextDueDateHelper.ByDays(periodicSchedule.NextDueDate, 21));
                    break;
                case ScheduleFrequency.Every4Weeks:
                    periodicSchedule.Reschedule(CalculateNextDueDateHelper.ByDays(periodicSchedule.NextDueDate, 28));
                    break;
                case ScheduleFrequency.Monthly:
                    // The month-based frequencies pass StartDate as well as NextDueDate to
                    // ByMonths, with 1, 2, 3, 4 and 6 months for Monthly, EveryNMonths, Quarterly,
                    // Every4Months and BiAnnually.
                    periodicSchedule.Reschedule(CalculateNextDueDateHelper.ByMonths(periodicSchedule.StartDate, periodicSchedule.NextDueDate, 1));
                    break;
                case ScheduleFrequency.EveryNMonths:
                    periodicSchedule.Reschedule(CalculateNextDueDateHelper.ByMonths(periodicSchedule.StartDate, periodicSchedule.NextDueDate, 2));
                    break;
                case ScheduleFrequency.Quarterly:
                    periodicSchedule.Reschedule(CalculateNextDueDateHelper.ByMonths(periodicSchedule.StartDate, periodicSchedule.NextDueDate, 3));
                    break;
                case ScheduleFrequency.Every4Months:
                    periodicSchedule.Reschedule(CalculateNextDueDateHelper.ByMonths(periodicSchedule.StartDate, periodicSchedule.NextDueDate, 4));
                    break;
                case ScheduleFrequency.BiAnnually:
                    periodicSchedule.Reschedule(CalculateNextDueDateHelper.ByMonths(periodicSchedule.StartDate, periodicSchedule.NextDueDate, 6));
                    break;
                case ScheduleFrequency.Yearly:
                    // Yearly uses ByYears with the same two dates and a step of 1.
                    periodicSchedule.Reschedule(CalculateNextDueDateHelper.ByYears(periodicSchedule.StartDate, periodicSchedule.NextDueDate, 1));
                    break;
            }

            // Decrement remaining times if required
            if (periodicSchedule.Recurrence == RepetitionType.RecurForSpec)
            {
                // Only RecurForSpec schedules count down, and only while RemainingTimes is
                // positive: 3 becomes 2, while 0 and null are left as they are.
                if ((periodicSchedule.RemainingTimes != null) && (periodicSchedule.RemainingTimes > 0))
                {
                    periodicSchedule.RemainingTimes = periodicSchedule.RemainingTimes - 1;
                }
            }
        }

        /// <summary>
        /// Advances a schedule outside a posting run. Authorize runs before any change, then the
        /// schedule is rescheduled and saved through UpdateItem. LastPosted is not touched, and the
        /// cast to TAggregateRoot throws InvalidCastException if the schedule is not one.
        /// </summary>
        public void Reschedule(IPeriodicSchedule schedule)
        {
            this.Authorize();

            this.PerformReschedule(schedule);

            this.UpdateItem((TAggregateRoot)schedule);
        }
    }
}
