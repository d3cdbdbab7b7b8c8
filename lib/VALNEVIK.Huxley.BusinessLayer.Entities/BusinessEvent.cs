using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The common part of every business event (one row in BusinessEvent; each kind of event adds its own
    /// table). A duplicate remembers the event it was made from, so that Reverse can point back at it.
    /// </summary>
    public class BusinessEvent : VALNEVIK.Huxley.BusinessLayer.Core.BusinessEventBase, ISAPIBusinessEvent
    {
        private DateTime? _firstLoadedDateOccurred;

        public string EventId { get; set; }

        public DateTime DateOccurred { get; set; }

        public string Memo { get; set; }

        public bool IsReversal { get; set; }

        public int? ReversalBusinessEventId { get; set; }

        public int? SourceTemplateId { get; set; }

    public int? ConnectedBusinessEventId { get; set; }

    public bool IsReportable { get; set; }

        public bool IsFinanciallyEditable { get; set; } = true;

        public bool IsFinanciallyDeletable { get; set; } = true;

        [NotMapped]
        public bool IsNew => RecordID == 0;

        /// <summary>The kind of the event, by its class.</summary>
        [NotMapped]
        public BusinessEventOfType BusinessEventType
        {
            get
            {
                switch (this)
                {
                    case ISAPIGeneralAccountingEvent _:
                        return BusinessEventOfType.JournalVoucher;
                    case ISAPICashPaymentEvent _:
                        return BusinessEventOfType.CashPayment;
                    case ISAPICashReceiptEvent _:
                        return BusinessEventOfType.CashReceipt;
                    case ISAPISaleEvent _:
                        return BusinessEventOfType.Sale;
                    case ISAPIPurchaseEvent _:
                        return BusinessEventOfType.Purchase;
                    case ISAPIReceiveItemEvent _:
                        return BusinessEventOfType.ReceiveItem;
                    case ISAPIBuildItemEvent _:
                        return BusinessEventOfType.BuildItem;
                    case ISAPIInventoryAdjustmentEvent _:
                        return BusinessEventOfType.InventoryAdjustment;
                    case ISAPITransferMoneyEvent _:
                        return BusinessEventOfType.TransferMoney;
                    default:
                        return BusinessEventOfType.Unknown;
                }
            }
        }

        // The kinds of event that keep no category or currency (each kind that keeps them has its own columns).
        int? IBusinessEventBase.CategoryId => null;

        int? IBusinessDocument.ForeignCurrencyId => null;

        string IBusinessEventBase.ForeignCurrencyCode => null;

        decimal? IBusinessEventBase.CurrencyExchangeRate => null;

        /// <summary>The reversal, date, number and memo that the inventory event rules check (a reversal takes back the stock of the event it reverses).</summary>
        [NotMapped]
        public int? InventoryReversalBusinessEventId => IsReversal ? ReversalBusinessEventId : null;

        [NotMapped]
        public DateTime InventoryDateOccurred => DateOccurred;

        [NotMapped]
        public string InventoryEventId => EventId;

        [NotMapped]
        public string InventoryMemo => Memo;

        [NotMapped]
        public int? DuplicatedFromId { get; private set; }

        /// <summary>
        /// The journal transactions of the event; a journal given this event joins the list, so that it is
        /// saved with the event.
        /// </summary>
        [InverseProperty(nameof(JournalTransaction.BusinessEvent))]
        public List<JournalTransaction> JournalTransactions { get; set; } = new List<JournalTransaction>();

        /// <summary>The date the event had when it was read from the company file (its date when new).</summary>
        [NotMapped]
        public DateTime FirstLoadedDateOccurred
        {
            get { return _firstLoadedDateOccurred ?? DateOccurred; }
        }

        /// <summary>Remembers the date read from the file; called once when the event is loaded.</summary>
        public void MarkLoaded()
        {
            if (_firstLoadedDateOccurred == null)
            {
                _firstLoadedDateOccurred = DateOccurred;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (BusinessEvent)base.Duplicate();
            copy.DuplicatedFromId = RecordID;
            copy._firstLoadedDateOccurred = null;
            copy.JournalTransactions = new List<JournalTransaction>();
            copy.IsFinanciallyEditable = true;
            copy.IsFinanciallyDeletable = true;
            return copy;
        }

        /// <summary>Makes this (duplicated) event the reversal of the event it was made from.</summary>
        public virtual void Reverse()
        {
            IsReversal = true;
            ReversalBusinessEventId = DuplicatedFromId;
        }
    }
}
