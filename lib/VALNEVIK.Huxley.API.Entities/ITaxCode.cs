using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A tax code: its rate (a percentage), the builder that calculates it, how its tax is rounded, and for
    /// a consolidated code the child codes it is made of.
    /// </summary>
    public interface ITaxCode : IAggregateRoot
    {
        int Id { get; }

        string Code { get; }

        /// <summary>The card (a tax office) that the code's tax is paid to or claimed from, if any.</summary>
        int? LinkedCardId { get; set; }

        TaxCodeType CodeType { get; }

        /// <summary>Whether the tax of a purchase on this code is claimed only from a supplier with a tax authority identifier (ABN).</summary>
        bool IsTaxAuthorityIdentifierRequired { get; }

        ICollection<int> Children { get; }

        double Rate { get; set; }

        decimal Threshold { get; set; }

        decimal ThresholdRate { get; set; }

        /// <summary>Whether the code is a threshold (luxury car) tax.</summary>
        bool IsThresholdTax { get; }

        string CalculationMethod { get; set; }

        string RoundingMethod { get; set; }

        TransactionType CollectedBehaviour { get; }

        TransactionType PayedBehaviour { get; }

        int? CollectedAccountId { get; set; }

        int? PaidAccountId { get; set; }

        List<ITaxCode> ChildrenCalculationCollection { get; }

    }
}
