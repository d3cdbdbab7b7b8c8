using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A line of a general journal entry: a debit or credit of one account, with its tax.</summary>
    public interface IGeneralAccountingEventLine : IFinanceLine, VALNEVIK.Huxley.API.Entities.Lines.IBusinessEventLine
    {
        decimal? UnitCount { get; set; }

        bool IsCredit { get; set; }

        ITaxTransaction TaxTransaction { get; set; }

        /// <summary>The tax of the line that changes what is paid (none without a tax transaction).</summary>
        VALNEVIK.Huxley.API.Core.IAmount EffectiveTaxAmount { get; }
    }
}
