using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of a tax code.
    /// </summary>
    public interface ISAPITaxCode : ITaxCode, ICloneable<ISAPITaxCode>
    {
        new string Code { get; set; }

        bool IsSystem { get; }

        /// <summary>The code as it was read (OldValue).</summary>
        TrackedValue<string> TrackedTaxCode { get; }

        TrackedValue<TaxCodeType> TrackedTaxCodeType { get; }

        TrackedValue<double> TrackedRate { get; }

        /// <summary>The collected account as it was read (Value).</summary>
        TrackingReference<int?> TrackedCollectedAccount { get; }

        TrackingReference<int?> TrackedPaidAccount { get; }

        bool IsWithholding { get; }

        decimal GetRateByDateTime(DateTime date);
    }
}
