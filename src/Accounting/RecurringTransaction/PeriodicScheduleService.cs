/*
 * Exposes the recurring-transaction schedule runner as an endpoint: counting due transactions,
 * validating due schedules and performing their actions. Finding due schedules, loading their
 * actions, validating and performing all come from PeriodicScheduleServiceBase. This class only
 * wires those pieces into the public calls.
 */
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.RecurringTransaction.Exceptions;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using System;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    [RegisterProfiledType(typeof(IPeriodicScheduleService), ProductCode.Global, ComplianceRegion.Global)]
    [EndpointContract(typeof(IIntPeriodicScheduleService))]
    public class PeriodicScheduleService : PeriodicScheduleServiceBase, ISAPIPeriodicScheduleService
    {
        public PeriodicScheduleService(ICompanyFile cf) : base(cf)
        { }

        /// <summary>
        /// The count is the size of the list that GetDueTransactions returns for the date and
        /// action types.
        /// </summary>
        public int GetDueRecurringTransactionsCount(DateTime dueDate, int userId, IList<int> actionTypes)
        {
            return GetDueTransactions(dueDate, actionTypes).Count;
        }

        public bool ValidateScheduleActions(DateTime dueDate, out IList<IValidationResult> results, int userId)
        {
            // Authorization runs before any data session is opened.
            Authorize();
            results = new List<IValidationResult>();
            // Starts as true, so a date with no due schedules validates as true and gives an empty
            // results list.
            bool isOk = true;
            using (IUnitOfWork ds = CompanyFile.GetSummaryDataSession(false))
            {
                var schs = GetDueSchedules(ds, dueDate).ToList();
                if (schs.Any())
                {
                    // The actions for all due schedules are loaded once and shared by every
                    // ValidateActions call.
                    var dict = GetAllActions(schs);
                    foreach (var sch in schs)
                    {
                        IEnumerable<IValidationResult> rs;
                        // The non-short-circuit &= still runs ValidateActions after a failure, so
                        // results are collected for every schedule while isOk stays false once any
                        // schedule fails.
                        isOk &= ValidateActions(ds, sch, dueDate, dict, out rs);
                        ((List<IValidationResult>)results).AddRange(rs);
                    }
                }
            }
            return isOk;
        }

        public IList<IEventCreatedFromTemplate> PerformScheduleActions(DateTime dueDate, out int recordedCount, out int failCount, int userId)
        {
            // Passes 0 for batchCount and null for actionTypes, and PerformDueScheduleActions
            // decides how these are treated.
            return PerformDueScheduleActions(dueDate, out recordedCount, out failCount, userId, 0, null);
        }

        public IList<IEventCreatedFromTemplate> PerformScheduleActions(DateTime dueDate, out int recordedCount, out int failCount, int userId, int batchCount, IList<int> actionTypes)
        {
            return PerformDueScheduleActions(dueDate, out recordedCount, out failCount, userId, batchCount, actionTypes);
        }
    }
}
