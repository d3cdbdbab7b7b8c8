/*
 * Holds a sale saved as a draft: header values, the draft's state, its lines and a bag of extra
 * properties. DraftLines is the mapped collection loaded with the parent, and Lines exposes it
 * through the interface after re-sorting it by LineNumber on every read. Properties is created
 * lazily on first access and is not mapped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Entities.Interfaces;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A sale kept as a draft (entered elsewhere, not yet a sale): what the sale will be, its lines, and where the
    /// draft stands.
    /// </summary>
    public class DraftSaleEvent : EntityBase, ISAPIDraftSaleEvent
    {
        private Dictionary<string, PropertyObject> _properties;

        public Guid? UID { get; set; }

        public DateTime DateOccurred { get; set; }

        public int? CardId { get; set; }

        public int? AccountId { get; set; }

        public string Address { get; set; }

        public string ReferenceForCard { get; set; }

        public string Comment { get; set; }

        public string Description { get; set; }

        public int? OnlinePaymentMethod { get; set; }

        public bool? CanApplySurcharge { get; set; }

        public bool? CanApplyBPay { get; set; }

        /// <summary>The sale layout (SaleLayoutType) the lines are mapped by.</summary>
        public int? Layout { get; set; }

        public bool? IsTaxInclusiveOnScreen { get; set; }

        public Term Term { get; set; }

        public DraftState DraftState { get; set; }

        /// <summary>The sale the draft was made into.</summary>
        public int? FinalisedEntityId { get; set; }

        /// <summary>
        /// Paired with DraftSaleEventLineBase.DraftSaleEvent, so each line's DraftSaleEventId ties
        /// it to this draft.
        /// </summary>
        [IncludeWithParent]
        [InverseProperty(nameof(DraftSaleEventLineBase.DraftSaleEvent))]
        public List<DraftSaleEventLineBase> DraftLines { get; set; } = new List<DraftSaleEventLineBase>();

        [NotMapped]
        public IList<IDraftSaleEventLineBase> Lines
        {
            get
            {
                // Each read replaces DraftLines with a new sorted list, so a reference to
                // DraftLines taken before a Lines read still points to the old list afterwards.
                // Lines with equal LineNumber keep their relative order, since OrderBy is stable.
                DraftLines = DraftLines.OrderBy(l => l.LineNumber).ToList();
                return new InterfaceList<IDraftSaleEventLineBase, DraftSaleEventLineBase>(DraftLines);
            }
        }

        [NotMapped]
        public IDictionary<string, PropertyObject> Properties => _properties ?? (_properties = new Dictionary<string, PropertyObject>());

        public void SetDraftState(DraftState draftState)
        {
            DraftState = draftState;
        }

        public ISAPIDraftSaleEvent Clone()
        {
            return CloneAs<ISAPIDraftSaleEvent>();
        }
    }
}
