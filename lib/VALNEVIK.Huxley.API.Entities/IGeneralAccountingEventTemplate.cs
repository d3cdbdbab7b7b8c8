using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that GeneralAccountingEvent transactions are made from.
    /// </summary>
    public interface IGeneralAccountingEventTemplate : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }
    }
}
