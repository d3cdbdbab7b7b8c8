using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A line of a general journal entry.</summary>
    public interface IGeneralAccountingEventLine : IFinanceLine
    {
        decimal? UnitCount { get; set; }

        new int? AccountId { get; set; }

        new IMutableAmount Amount { get; }

        bool IsCredit { get; set; }
    }
}
