/*
 * Holds a receive money template's header values and its line templates for storage. Lines hands
 * out LineItems sorted by LineOrder, and it sorts the stored list itself on the first read.
 * Properties builds its dictionary on the first read from GroupWithUndepositedFunds.
 * PaymentBankingDetails packs PaymentMethodId and PaymentNotes into one value and unpacks it again
 * on assignment. Duplicate takes the result of base.Duplicate and gives it duplicated lines in
 * LineOrder order, with their template id reset and the property cache cleared.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A receive money template: the account, payer, payment method, settings and lines that the receipts made from it start with.
    /// Of its screen settings (Properties) the grouping with the undeposited funds is stored.
    /// </summary>
    public class CashReceiptEventTemplate : EntityBase, ISAPICashReceiptEventTemplate, VALNEVIK.Huxley.Services.API.Validation.ITransferEvent
    {
        public const string GroupWithUndepositedFundsKey = "GroupWithUndepositedFunds";

        /// <summary>
        /// Set once Lines has sorted LineItems, and this class never clears it, so Lines sorts at
        /// most once per instance.
        /// </summary>
        private bool _linesOrdered;

        /// <summary>
        /// Null until Properties is first read, then reused; it does not follow later changes to
        /// GroupWithUndepositedFunds.
        /// </summary>
        private IDictionary<string, PropertyObject> _properties;

        public string Name { get; set; }

        public bool? SaveChanges { get; set; }

        public int? AccountId { get; set; }

        public int? CardId { get; set; }

        public int? CategoryId { get; set; }

        public string Memo { get; set; }

        public bool TaxInclusiveAmounts { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public bool GroupWithUndepositedFunds { get; set; }

        public int? PaymentMethodId { get; set; }

        public string PaymentNotes { get; set; }

        /// <summary>
        /// How the receipts made from the template are paid (none without a payment method).
        /// </summary>
        [NotMapped]
        public IBankPaymentDetails PaymentBankingDetails
        {
            // A new PaymentDetailsVO is made on every read, so editing the returned object does
            // not change this template.
            get { return PaymentMethodId.HasValue ? new PaymentDetailsVO { PaymentMethodId = PaymentMethodId.Value, PaymentNotes = PaymentNotes } : null; }
            set
            {
                // Null clears both fields; a value of another IBankPaymentDetails type keeps its
                // PaymentMethodId but sets PaymentNotes to null.
                PaymentMethodId = value?.PaymentMethodId;
                PaymentNotes = (value as PaymentDetailsVO)?.PaymentNotes;
            }
        }

        [IncludeWithParent]
        public List<CashReceiptEventLineTemplate> LineItems { get; set; } = new List<CashReceiptEventLineTemplate>();

        /// <summary>
        /// The lines in their order on the template.
        /// </summary>
        [NotMapped]
        public IList<ICashReceiptEventLineTemplate> Lines
        {
            get
            {
                if (!_linesOrdered)
                {
                    // OrderBy is stable, so lines with equal LineOrder keep their stored order;
                    // LineOrder 3, 1, 2 comes back as 1, 2, 3.
                    LineItems = LineItems.OrderBy(l => l.LineOrder).ToList();
                    _linesOrdered = true;
                }
                return new InterfaceList<ICashReceiptEventLineTemplate, CashReceiptEventLineTemplate>(LineItems);
            }
        }

        /// <summary>
        /// Each read wraps AmountValue in delegates, so setting through the returned amount writes
        /// AmountValue.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IDictionary<string, PropertyObject> Properties
        {
            get
            {
                if (_properties == null)
                {
                    _properties = new Dictionary<string, PropertyObject>();
                    // When the flag is false the key is left out rather than stored as false.
                    if (GroupWithUndepositedFunds)
                    {
                        _properties.Add(GroupWithUndepositedFundsKey, new PropertyObject(true));
                    }
                }
                return _properties;
            }
        }

        public ISAPICashReceiptEventTemplate Clone()
        {
            return CloneAs<ISAPICashReceiptEventTemplate>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (CashReceiptEventTemplate)base.Duplicate();
            // Dropped so the copy builds its own dictionary from its own flag on first read.
            copy._properties = null;
            copy.LineItems = LineItems.OrderBy(l => l.LineOrder).Select(l =>
            {
                var line = (CashReceiptEventLineTemplate)l.Duplicate();
                // Reset to 0 so no copied line keeps the source template's id.
                line.CashReceiptEventTemplateId = 0;
                return line;
            }).ToList();
            return copy;
        }
    }
}
