/*
 * Runs recurring schedule actions and lists the schedules that are due, with a default set of
 * action types. The overloads that take no action type list pass the ten create, email and print
 * types held in _actionTypesWhereEventsAreCreated. The other overloads forward the caller's list
 * unchanged to RunAllScheduleActionsTask or GetDueTransactions. The class is registered as both a
 * profiled type and an endpoint under INEPeriodicScheduleService.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Huxley.Services.API.PeriodicScheduleServices;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.API.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    [RegisterProfiledType(typeof(INEPeriodicScheduleService))]
    [EndpointContract(typeof(INEPeriodicScheduleService))]
    public class NEPeriodicScheduleService : NEPeriodicScheduleServiceBase, INEPeriodicScheduleService
    {
        /// <summary>
        /// Stored as ints because the action type parameters are IList&lt;int&gt;. The same list
        /// instance is handed to the base methods on every default call.
        /// </summary>
        private readonly IList<int> _actionTypesWhereEventsAreCreated = new List<int>() 
        { 
            (int)RecurringActionType.CreateInvoice, 
            (int)RecurringActionType.CreateBill,  
            (int)RecurringActionType.CreateCreditNote, 
            (int)RecurringActionType.CreateDebitNote,
            (int)RecurringActionType.EmailInvoice, 
            (int)RecurringActionType.EmailBill, 
            (int)RecurringActionType.EmailCreditNote, 
            (int)RecurringActionType.EmailDebitNote,
            (int)RecurringActionType.PrintInvoice,
            (int)RecurringActionType.PrintCreditNote,
        };

        public NEPeriodicScheduleService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// batchWidth and token default to null and are passed through untouched.
        /// </summary>
        public IEnumerable<IRecurringTransactionDescription> PerformScheduleActions(DateTime dueDate, int? batchWidth = null, CancellationToken? token = null)
        {
            return this.PerformScheduleActions(dueDate, this._actionTypesWhereEventsAreCreated, batchWidth, token);
        }

        /// <summary>
        /// Whatever the caller passes as actionTypes is used in place of the default list.
        /// </summary>
        public IEnumerable<IRecurringTransactionDescription> PerformScheduleActions(DateTime dueDate, IList<int> actionTypes, int? batchWidth = null, CancellationToken? token = null)
        {
            return this.RunAllScheduleActionsTask(dueDate, actionTypes, batchWidth, token);
        }


        public IEnumerable<IPeriodicSchedule> GetDueRecurringTransactions(DateTime dueDate)
        {
            return this.GetDueRecurringTransactions(dueDate, this._actionTypesWhereEventsAreCreated);
        }


        /// <summary>
        /// Returns the schedules due on dueDate whose action type is in actionTypes.
        /// </summary>
        public IEnumerable<IPeriodicSchedule> GetDueRecurringTransactions(DateTime dueDate, IList<int> actionTypes)
        {
            return this.GetDueTransactions(dueDate, actionTypes);
        }
    }
}
