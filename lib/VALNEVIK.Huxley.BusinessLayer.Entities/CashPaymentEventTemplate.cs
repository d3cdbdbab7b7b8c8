/*
 * Holds a spend money template and its lines, gives the lines out sorted by LineOrder, and exposes
 * the stored GroupWithElectronicPayments flag through a Properties dictionary. Lines and
 * Properties are each built on first read and then kept. Duplicate resets the properties cache on
 * the copy and gives it new line copies with a template id of zero, while Clone goes through the
 * base CloneAs.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A spend money template: the account, payee, settings and lines that the payments made from it start with.
    /// Of its screen settings (Properties) the grouping with the electronic payments is stored.
    /// </summary>
    public class CashPaymentEventTemplate : EntityBase, ISAPICashPaymentEventTemplate, VALNEVIK.Huxley.Services.API.Validation.ITransferEvent
    {
        public const string GroupWithElectronicPaymentsKey = "GroupWithElectronicPayments";

        /// <summary>
        /// Turns true after the first read of Lines sorts LineItems; lines added to LineItems after
        /// that read are not sorted again.
        /// </summary>
        private bool _linesOrdered;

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

        public bool GroupWithElectronicPayments { get; set; }

        [IncludeWithParent]
        public List<CashPaymentEventLineTemplate> LineItems { get; set; } = new List<CashPaymentEventLineTemplate>();

        /// <summary>
        /// The lines in their order on the template.
        /// </summary>
        [NotMapped]
        public IList<ICashPaymentEventLineTemplate> Lines
        {
            get
            {
                if (!_linesOrdered)
                {
                    // Replaces LineItems with a new sorted list, so a list reference taken before
                    // this first read is no longer LineItems.
                    LineItems = LineItems.OrderBy(l => l.LineOrder).ToList();
                    _linesOrdered = true;
                }
                return new InterfaceList<ICashPaymentEventLineTemplate, CashPaymentEventLineTemplate>(LineItems);
            }
        }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IDictionary<string, PropertyObject> Properties
        {
            get
            {
                if (_properties == null)
                {
                    // Built on first read from the flag; a later change to
                    // GroupWithElectronicPayments does not show in the cached dictionary.
                    _properties = new Dictionary<string, PropertyObject>();
                    // The key is added only when the flag is true, so a false flag leaves the
                    // dictionary empty rather than holding false.
                    if (GroupWithElectronicPayments)
                    {
                        _properties.Add(GroupWithElectronicPaymentsKey, new PropertyObject(true));
                    }
                }
                return _properties;
            }
        }

        public ISAPICashPaymentEventTemplate Clone()
        {
            return CloneAs<ISAPICashPaymentEventTemplate>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (CashPaymentEventTemplate)base.Duplicate();
            // Cleared so the copy builds its own dictionary from its own flag on first read.
            copy._properties = null;
            // Lines are copied in LineOrder order, each duplicated and given a template id of
            // zero.
            copy.LineItems = LineItems.OrderBy(l => l.LineOrder).Select(l =>
            {
                var line = (CashPaymentEventLineTemplate)l.Duplicate();
                line.CashPaymentEventTemplateId = 0;
                return line;
            }).ToList();
            return copy;
        }
    }
}
