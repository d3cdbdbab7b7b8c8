/*
 * Declares an activity record: its identifier, name and text, whether it is chargeable, how it is
 * counted and rated, and an optional tax code and income account.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// An activity of the company file.
    /// </summary>
    public interface IActivity : IAggregateRoot
    {
        int Id { get; }

        string Identifier { get; set; }

        string Name { get; set; }

        string Description { get; set; }

        bool Chargeable { get; set; }

        ActivityUnit ActivityUnitType { get; set; }

        string UnitDescription { get; set; }

        ActivityRateSource ActivityRateType { get; set; }

        /// <summary>
        /// Nullable, so an activity may hold no rate of its own; ActivityRateType names whether the
        /// activity, the employee's card or the customer's card supplies it.
        /// </summary>
        decimal? Rate { get; set; }

        int? SoldTaxCodeId { get; set; }

        int? IncomeAccountId { get; set; }
    }
}
