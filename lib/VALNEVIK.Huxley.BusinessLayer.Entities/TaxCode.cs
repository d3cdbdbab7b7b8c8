using System.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A tax code. The kind (TaxCodeType) and the collected and paid behaviours are stored as numbers; the
    /// child codes of a consolidated code are loaded into ChildrenCalculationCollection.
    /// </summary>
    public class TaxCode : EntityBase, ISAPITaxCode, IOriginalValueTracking
    {
        public TaxCode()
        {
            AcceptOriginalValues();
        }

        public string Code { get; set; }

        public string Description { get; set; }

        public short TaxCodeType { get; set; }

        public double Rate { get; set; }

        public bool IncludeInGstReturn { get; set; }

        public string CalculationMethod { get; set; }

        public int CollectedBehaviour { get; set; }

        public int PayedBehaviour { get; set; }

        public string RoundingMethod { get; set; }

        public decimal Threshold { get; set; }

        public decimal ThresholdRate { get; set; }

        public bool IsSystem { get; set; }

        public int? CollectedAccountId { get; set; }

        public int? PaidAccountId { get; set; }

        public int? LinkedCardId { get; set; }

        [NotMapped]
        public TrackedValue<string> TrackedTaxCode { get; private set; }

        [NotMapped]
        public TrackedValue<global::VALNEVIK.Huxley.API.Entities.TaxCodeType> TrackedTaxCodeType { get; private set; }

        [NotMapped]
        public TrackedValue<double> TrackedRate { get; private set; }

        [NotMapped]
        public TrackingReference<int?> TrackedCollectedAccount { get; private set; }

        [NotMapped]
        public TrackingReference<int?> TrackedPaidAccount { get; private set; }

        /// <summary>Keeps the code's values as read, to see what a save changes.</summary>
        public void AcceptOriginalValues()
        {
            TrackedTaxCode = new TrackedValue<string>(Code, () => Code, v => Code = v);
            TrackedTaxCodeType = new TrackedValue<global::VALNEVIK.Huxley.API.Entities.TaxCodeType>(CodeType, () => CodeType, v => TaxCodeType = (short)v);
            TrackedRate = new TrackedValue<double>(Rate, () => Rate, v => Rate = v);
            TrackedCollectedAccount = new TrackingReference<int?>(CollectedAccountId);
            TrackedPaidAccount = new TrackingReference<int?>(PaidAccountId);
        }

        /// <summary>
        /// For a consolidated code, the codes it is made of.
        /// </summary>
        public List<ConsolidatedTaxCode> ConsolidatedChildren { get; set; } = new List<ConsolidatedTaxCode>();

        /// <summary>
        /// The consolidated codes that this code is part of.
        /// </summary>
        public List<ConsolidatedTaxCode> ConsolidatedTaxCode { get; set; } = new List<ConsolidatedTaxCode>();

        [NotMapped]
        public ICollection<int> Children => ConsolidatedChildren.Select(c => c.ChildTaxCodeId).ToList();

        private TaxCodeCollectedAccount _taxCodeCollectedAccount;

        private TaxCodePaidAccount _taxCodePaidAccount;

        /// <summary>The collected account as a row of its own; setting one links the code to its account.</summary>
        public TaxCodeCollectedAccount TaxCodeCollectedAccount
        {
            get { return _taxCodeCollectedAccount; }
            set { _taxCodeCollectedAccount = value; if (value != null) CollectedAccountId = value.AccountRecordId; }
        }

        /// <summary>The paid account as a row of its own; setting one links the code to its account.</summary>
        public TaxCodePaidAccount TaxCodePaidAccount
        {
            get { return _taxCodePaidAccount; }
            set { _taxCodePaidAccount = value; if (value != null) PaidAccountId = value.AccountRecordId; }
        }

        private List<ITaxCode> _childrenCalculationCollection;

        /// <summary>
        /// The child codes themselves (those of ConsolidatedChildren that were read with the code).
        /// </summary>
        [NotMapped]
        public List<ITaxCode> ChildrenCalculationCollection
        {
            get
            {
                return _childrenCalculationCollection ?? (_childrenCalculationCollection =
                    ConsolidatedChildren.Where(c => c.Child != null).Select(c => (ITaxCode)c.Child).ToList());
            }
            set { _childrenCalculationCollection = value; }
        }

        [NotMapped]
        public global::VALNEVIK.Huxley.API.Entities.TaxCodeType CodeType => (global::VALNEVIK.Huxley.API.Entities.TaxCodeType)TaxCodeType;

        /// <summary>A goods and services tax code: its tax is claimed only with the supplier's ABN.</summary>
        [NotMapped]
        public bool IsTaxAuthorityIdentifierRequired => CodeType == global::VALNEVIK.Huxley.API.Entities.TaxCodeType.GST;

        [NotMapped]
        public bool IsThresholdTax => CodeType == global::VALNEVIK.Huxley.API.Entities.TaxCodeType.Threshold;

        [NotMapped]
        public bool IsWithholding => CodeType == global::VALNEVIK.Huxley.API.Entities.TaxCodeType.Withholding;

        TransactionType ITaxCode.CollectedBehaviour => (TransactionType)CollectedBehaviour;

        TransactionType ITaxCode.PayedBehaviour => (TransactionType)PayedBehaviour;

        /// <summary>
        /// The rate (a percentage) that applies on the date.
        /// </summary>
        public decimal GetRateByDateTime(DateTime date)
        {
            return (decimal)Rate;
        }

        public ISAPITaxCode Clone()
        {
            return CloneAs<ISAPITaxCode>();
        }

    }
}
