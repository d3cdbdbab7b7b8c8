using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A line of a general journal entry.
    /// </summary>
    public interface IGeneralAccountingEventLine
    {
        IMutableAmount Amount { get; }
    }
}
