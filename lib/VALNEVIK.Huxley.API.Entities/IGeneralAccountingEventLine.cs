using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A line of a general journal entry.</summary>
    public interface IGeneralAccountingEventLine : IFinanceLine
    {
        decimal? UnitCount { get; set; }
    }
}
