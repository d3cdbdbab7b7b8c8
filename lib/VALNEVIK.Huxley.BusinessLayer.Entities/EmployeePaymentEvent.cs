/*
 * Models one employee pay as a business event: header and card values, pay lines, bank allocations
 * and time allocations, with decimal columns exposed as IMutableAmount wrappers. Amount works out
 * the net pay from the lines through Lines.NetPay and writes it to CachedAmount on each read; a
 * pay without lines keeps CachedAmount as given. Reverse flips the signs of the event's and its
 * lines' amounts and hours, Duplicate builds deep copies of lines and allocations for a new event,
 * and Clone makes a shallow copy sharing the line objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An employee's pay. Its amount is the net pay its lines work out to.</summary>
    public class EmployeePaymentEvent : BusinessEvent, ISAPIEmployeePaymentEvent
    {
        /// <summary>The pay's net amount as last worked out.</summary>
        public decimal CachedAmount { get; set; }

        public bool? IsElectronicallyProcessed { get; set; }

        public int? AccountId { get; set; }

        public int? CardId { get; set; }

        public string CardLastName { get; set; }

        public string CardFirstName { get; set; }

        public string CardCompanyName { get; set; }

        public int? CategoryId { get; set; }

        [Column("EffectiveTaxAmount")]
        public decimal EffectiveTaxAmountValue { get; set; }

        [Column("AllocatedAmount")]
        public decimal AllocatedAmountValue { get; set; }

        public decimal? AmountForeign { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public Guid PayRunId { get; set; }

        public StpPayRunStatus OriginalEventStpPayRunStatus { get; set; }

        public int? ReversedEmployeePaymentEventId { get; set; }

        public DateTime? PayPeriodStart { get; set; }

        public DateTime? PayPeriodEnd { get; set; }

        public VALNEVIK.Huxley.API.Enums.Payroll.PaymentMethodEmployee PaymentMethod { get; set; }

        public string Address { get; set; }

        public int NumberOfPayPeriods { get; set; }

        public DocumentAction DeliveryIntention { get; set; }

        /// <summary>What was last done with the pay's document (printed, emailed).</summary>
        public DocumentAction DocumentActionPerformed { get; set; }

        public bool ChequeAlreadyPrinted { get; set; }

        public int? TimeSheetEntryTransactionId { get; set; }

        public int? ActivitySlipTransactionId { get; set; }

        /// <summary>The description a pay recorded by another payroll (NZ) carries.</summary>
        public string Description { get; set; }

        /// <summary>How a pay recorded by another payroll (NZ) was paid (a PaymentMethodEmployee value).</summary>
        public int EmployeePaymentMethod { get; set; }

        /// <summary>The bank account allocations under the name the NZ payroll uses.</summary>
        [NotMapped]
        public List<EmployeePaymentEventAllocation> EmployeePaymentEventAllocation => Allocations;

        /// <summary>The event's journal transactions under the name the NZ payroll uses.</summary>
        [NotMapped]
        public List<JournalTransaction> JournalTransaction => JournalTransactions;

        /// <summary>
        /// Paired with EmployeePaymentEventLineBase.EmployeePaymentEvent, which links each line to
        /// this pay.
        /// </summary>
        [InverseProperty(nameof(EmployeePaymentEventLineBase.EmployeePaymentEvent))]
        public List<EmployeePaymentEventLineBase> EventLines { get; set; } = new List<EmployeePaymentEventLineBase>();

        /// <summary>
        /// Names the allocation's EmployeePaymentEventID as the key that links each allocation to
        /// this pay.
        /// </summary>
        [ForeignKey(nameof(Entities.EmployeePaymentEventAllocation.EmployeePaymentEventID))]
        public List<EmployeePaymentEventAllocation> Allocations { get; set; } = new List<EmployeePaymentEventAllocation>();

        [ForeignKey(nameof(PayRunTimeAllocationData.EmployeePaymentEventID))]
        public List<PayRunTimeAllocationData> TimeAllocations { get; set; } = new List<PayRunTimeAllocationData>();

        [NotMapped]
        public IList<IEmployeePaymentEventLineBase> Lines => new InterfaceList<IEmployeePaymentEventLineBase, EmployeePaymentEventLineBase>(EventLines);

        /// <summary>
        /// Each access builds a new dictionary view over Allocations, given a getter and a setter
        /// of AllocationKey to key it by.
        /// </summary>
        [NotMapped]
        public IDictionary<int, IEmployeePaymentEventAllocation> EmployeePaymentEventAllocations =>
            new KeyedInterfaceDictionary<IEmployeePaymentEventAllocation, EmployeePaymentEventAllocation>(Allocations, a => a.AllocationKey, (a, k) => a.AllocationKey = k);

        [NotMapped]
        public IList<IPayRunTimeAllocationData> TimeAllocationData => new InterfaceList<IPayRunTimeAllocationData, PayRunTimeAllocationData>(TimeAllocations);

        /// <summary>The net pay: the wages less the tax and the deductions (kept as CachedAmount whenever it is read). A pay
        /// recorded by another payroll (NZ) has none of these lines and keeps the amount it was given.</summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => EventLines.Count == 0 ? CachedAmount : CachedAmount = Lines.NetPay(), v => CachedAmount = v);

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxAmountValue, v => EffectiveTaxAmountValue = v);

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        /// <summary>The reversal pays the amounts back: every line's amount and hours change sign.</summary>
        public override void Reverse()
        {
            base.Reverse();
            // A null AmountForeign stays null when negated.
            AmountForeign = -AmountForeign;
            EffectiveTaxAmountValue = -EffectiveTaxAmountValue;
            // Only financial lines and their job allocations, wages lines and entitlement lines
            // change. Deduction and expense lines are financial lines, so their amounts flip too.
            // A wages line is also a financial line, so it matches both checks and has its amount
            // and its hours negated.
            foreach (var line in EventLines)
            {
                if (line is EmployeePaymentEventFinancialLine financial)
                {
                    financial.AmountValue = -financial.AmountValue;
                    foreach (var job in financial.JobAllocations)
                    {
                        job.AmountValue = -job.AmountValue;
                    }
                }
                if (line is EmployeePaymentEventFinancialAndHourlyLine hourly)
                {
                    hourly.Hours = -hourly.Hours;
                }
                if (line is EmployeePaymentEventEntitlementLine entitlement)
                {
                    entitlement.Hours = -entitlement.Hours;
                }
            }
            // Recomputed from the negated lines rather than negating the old cache; a pay without
            // lines just negates it, so 500 becomes -500.
            CachedAmount = EventLines.Count == 0 ? -CachedAmount : Lines.NetPay();
        }

        public override EntityBase Duplicate()
        {
            var copy = (EmployeePaymentEvent)base.Duplicate();
            // Lines are copied in LineNumber order through each line's own CloneLine, so the copy
            // gets its own line objects.
            copy.EventLines = EventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            // Each allocation is rebuilt from its key, amounts, type and a copy of its bank
            // details; its RecordID and its link to this pay are not carried over.
            copy.Allocations = Allocations.Select(a => new EmployeePaymentEventAllocation
            {
                AllocationKey = a.AllocationKey,
                AllocationAmount = a.AllocationAmount,
                AllocationType = a.AllocationType,
                CalculatedAmount = a.CalculatedAmount,
                BankingDetailsItem = a.BankingDetailsItem?.Copy()
            }).ToList();
            // Time allocations are not carried over: the duplicate starts with an empty list.
            copy.TimeAllocations = new List<PayRunTimeAllocationData>();
            return copy;
        }

        public ISAPIEmployeePaymentEvent Clone()
        {
            // MemberwiseClone would share the list objects, so new lists are made; the elements in
            // them are still this pay's objects, so a change to one line or allocation shows in
            // both.
            var copy = (EmployeePaymentEvent)MemberwiseClone();
            copy.EventLines = new List<EmployeePaymentEventLineBase>(EventLines);
            copy.Allocations = new List<EmployeePaymentEventAllocation>(Allocations);
            copy.TimeAllocations = new List<PayRunTimeAllocationData>(TimeAllocations);
            return copy;
        }
    }
}
