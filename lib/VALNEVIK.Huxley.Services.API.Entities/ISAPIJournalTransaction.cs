using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIJournalTransaction : IJournalTransaction, ICloneable<ISAPIJournalTransaction>
    {
        IBusinessEventBase BusinessEvent { get; set; }

        int? BusinessEventID { get; set; }

        JStatus EntryStatus { get; set; }
    }
}
