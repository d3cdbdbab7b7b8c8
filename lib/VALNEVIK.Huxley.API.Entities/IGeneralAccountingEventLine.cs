using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A line of a general journal entry: a debit or credit of one account, with its tax.</summary>
    public interface IGeneralAccountingEventLine : IFinanceLine
    {
        decimal? UnitCount { get; set; }

        bool IsCredit { get; set; }

        ITaxTransaction TaxTransaction { get; set; }
    }
}
