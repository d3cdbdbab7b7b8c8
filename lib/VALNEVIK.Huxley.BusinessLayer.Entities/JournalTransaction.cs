using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class JournalTransaction : EntityBase, ISAPIJournalTransaction
    {
        public ISAPIJournalTransaction Clone()
        {
            return CloneAs<ISAPIJournalTransaction>();
        }
    }
}
