/*
 * Turns NZ employee payment events into stored employee payment events with posted journals, and
 * deletes such events by id. InsertNZEmployeePaymentEvents copies each input's header fields and
 * bank allocations onto a new EmployeePaymentEvent and inserts it. It then fills the event's first
 * journal transaction from the input's lines through CreateJournalLines, validates that journal
 * and posts it. Every insert or delete in one call shares a single summary data session that is
 * submitted once, after the loop, so an exception midway leaves the whole batch unsubmitted.
 * CreateJournalTransaction is the override that links such a journal to its event and gives it the
 * event's memo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.PayrollNZ;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Accounting.EventManagement;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollNZ.Services;
using VALNEVIK.Huxley.Services.Journal;
using API_Entities = VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.PayrollNZ
{
    /// <inheritdoc cref="INZEmployeePaymentEventService"/>
    [RegisterProfiledType(typeof(INZEmployeePaymentEventService), ProductCode.Bus, ComplianceRegion.Nz)]
    [EndpointContract(typeof(IIntNZEmployeePaymentEventService))]
    public partial class NZEmployeePaymentEventService
        : BaseTransferEventManagementService<API_Entities.IEmployeePaymentEvent, ISAPIEmployeePaymentEvent>,
            ISAPINZEmployeePaymentEventService
    {
        /// <inheritdoc />
        public NZEmployeePaymentEventService(ICompanyFile cf) : base(cf)
        {
        }

        /// <inheritdoc />
        public IEnumerable<Tuple<int, API_Entities.IEmployeePaymentEvent>> InsertNZEmployeePaymentEvents(
            IEnumerable<INZEmployeePaymentEvent> nzEmployeePaymentEvents)
        {
            Authorize();
            using (var ds = CompanyFile.GetSummaryDataSession())
            {
                var items = new List<Tuple<int, API_Entities.IEmployeePaymentEvent>>();

                foreach (var nzEmployeePaymentEvent in nzEmployeePaymentEvents)
                {
                    // Decimal-to-int casts truncate toward zero, so 2.9 pay periods become 2, and
                    // the payment method enum is stored as its underlying int; CachedAmount is set
                    // later on the inserted entity instead.
                    var employeePaymentEvent = new EmployeePaymentEvent
                    {
                        AccountId = nzEmployeePaymentEvent.AccountId,
                        CardFirstName = nzEmployeePaymentEvent.CardFirstName,
                        CardLastName = nzEmployeePaymentEvent.CardLastName,
                        DateOccurred = nzEmployeePaymentEvent.DateOccurred,
                        Description = nzEmployeePaymentEvent.Description,
                        EmployeePaymentMethod = (int)nzEmployeePaymentEvent.EmployeePaymentMethod,
                        Memo = nzEmployeePaymentEvent.Memo,
                        NumberOfPayPeriods = (int)nzEmployeePaymentEvent.NumberOfPayPeriods,
                        PayPeriodStart = nzEmployeePaymentEvent.PayPeriodStart,
                        PayPeriodEnd = nzEmployeePaymentEvent.PayPeriodEnd,
                    };

                    // Allocations are attached before the insert so they go in with the event;
                    // null entries are skipped by the mapper.
                    NZEmployeePaymentAllocationMapper.AddEmployeePaymentEventAllocations(nzEmployeePaymentEvent.EmployeeAllocations, employeePaymentEvent);

                    IEnumerable<IValidationResult> insertResults;
                    // The result is cast back to EmployeePaymentEvent to reach its
                    // JournalTransaction collection.
                    var newEmployeePaymentEvent = (EmployeePaymentEvent)InsertItem(ds, employeePaymentEvent, true, out insertResults, true, true);
                    newEmployeePaymentEvent.CachedAmount = nzEmployeePaymentEvent.CachedAmount;

                    // First throws InvalidOperationException if the inserted event has no journal
                    // transaction, and only the first one receives the lines below.
                    var journal = newEmployeePaymentEvent
                        .JournalTransaction.First();
                    journal.DatePosted = null;
                    // One journal line is attached per input line; a null
                    // NZEmployeePaymentEventLines throws NullReferenceException here.
                    foreach (var line in nzEmployeePaymentEvent.NZEmployeePaymentEventLines)
                    {
                        journal.AttachJournalLines(CreateJournalLines(line));
                    }

                    var results = JournalServiceInstance.Validate(journal);
                    // Only Error severity stops the call and warnings pass; the throw leaves
                    // SubmitChanges unreached, so events inserted earlier in this call are not
                    // submitted either.
                    if (results.Count(x => x.Severity == Severity.Error) > 0)
                    {
                        throw new HuxleyValidationException(results);
                    }

                    ((JournalService)JournalServiceInstance).PostTransaction(ds, journal);
                    // ExternalId pairs the caller's own key with the created event so each result
                    // can be matched to its input.
                    items.Add(
                        new Tuple<int, API_Entities.IEmployeePaymentEvent>
                        (nzEmployeePaymentEvent.ExternalId,
                            (API_Entities.IEmployeePaymentEvent)newEmployeePaymentEvent));
                }

                // One submit for the whole batch, and only once every event has validated and
                // posted.
                ds.SubmitChanges();
                // The after-insert hook sees only the created events, without their external ids.
                OnAfterItemsInserted(items.Select(a => a.Item2));
                return items;
            }
        }

        /// <summary>
        /// Always returns a list holding exactly one line built from the input line.
        /// </summary>
        private IEnumerable<JournalLine> CreateJournalLines(INZEmployeePaymentEventLine line)
        {
            var journalLines = new List<JournalLine>();

            // The sign is dropped and the side comes only from IsCredit: Amount -150.00 with
            // IsCredit false gives a 150.00 line on the non-credit side, the same as +150.00.
            var lineAmount = Math.Abs(line.Amount);
            journalLines.Add((JournalLine)CreateNewJournalLine(line.AccountId, null, line.Description, lineAmount,
                0, line.IsCredit));

            return journalLines;
        }

        /// <summary>
        /// Creates a Journal Transaction passed on the accounting event.
        /// </summary>
        /// <param name="accountingEvent"></param>
        /// <returns></returns>
        protected override ISAPIJournalTransaction
            CreateJournalTransaction(API_Entities.IEmployeePaymentEvent accountingEvent)
        {
            // Builds the journal through the base helper tagged as an employee payment source,
            // then links it to the event by EventId and uses Memo as its description.
            var journal = CreateNewJournalTransaction(accountingEvent, SourceJournalType.EmployeePayment);

            journal.EventIdentifier = accountingEvent.EventId;
            journal.Description = accountingEvent.Memo;
            return journal;
        }

        /// <inheritdoc />
        public override bool DeleteItems(IEnumerable<int> items, out IEnumerable<IValidationResult> results)
        {
            Authorize();
            // Errors from every failing item are gathered before deciding, so one bad id does not
            // stop the others from being attempted.
            results = new List<IValidationResult>();
            using (var ds = CompanyFile.GetSummaryDataSession())
            {
                var deletedItems = new List<API_Entities.IEmployeePaymentEvent>();
                foreach (var item in items)
                {
                    try
                    {
                        IEnumerable<IValidationResult> resultsItem;
                        var deletedItem = DeleteItem(ds, item, out resultsItem, false);
                        deletedItems.Add(deletedItem);
                    }
                    catch (HuxleyValidationException ex)
                    {
                        // Union appends this item's results to those gathered so far and drops
                        // duplicates by their equality.
                        results = results.Union(ex.ValidationResults);
                    }
                }

                // Any error cancels the whole call with nothing submitted, even for items that
                // deleted fine. Example: ids 5 and 9 where 9 does not exist; 5 is deleted in the
                // session, 9 throws R302212, the caught error makes this throw, and SubmitChanges
                // never runs.
                if (results.Any(a => a.Severity == Severity.Error))
                {
                    throw new HuxleyValidationException(results);
                }

                ds.SubmitChanges();
                OnAfterItemsDeleteSubmitted(deletedItems);
                // Reached only when no error was gathered, so the result is true whenever the call
                // returns.
                return true;
            }
        }

        /// <inheritdoc />
        protected override API_Entities.IEmployeePaymentEvent DeleteItem(IDataSession ds, int itemId,
            out IEnumerable<IValidationResult> results,
            bool returnValidationWarnings)
        {
            Authorize();
            var entity = GetItemById(ds, itemId);
            // A missing id is an error carrying the id as its parameter; DeleteItems catches it
            // and moves on to the next id.
            if (entity == null)
            {
                var result = new ValidationResult()
                {
                    PropertyName = "NZEmployeePaymentEventId",
                    Parameters = new object[] { itemId },
                    Code = ValidationCodes.R302212,
                    Severity = Severity.Error
                };

                throw new HuxleyValidationException(result);
            }

            // Delegates to the entity overload; when that reports false, null is returned instead
            // of the entity.
            bool deletedOK = DeleteItem(ds, entity, out results, returnValidationWarnings);
            if (!deletedOK)
            {
                return null;
            }
            return entity;
        }
    }
}
