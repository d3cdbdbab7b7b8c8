using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Aspects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Moves the card's records when two cards are combined: the secondary card's contact log and jobs are given to
    /// the primary (its transactions are moved by the card service).
    /// </summary>
    public class CardReferencesCombiner : ICombineCards
    {
        public void CombineCards(IUnitOfWork uow, ICardPair pair)
        {
            var context = (HuxleyDataContext)uow;
            foreach (var log in context.Set<ContactLog>().Where(l => l.CardId == pair.SecondaryCardId))
            {
                log.CardId = pair.PrimaryCardId;
            }
            foreach (var job in context.Set<Job>().Where(j => j.CustomerCardId == pair.SecondaryCardId))
            {
                job.CustomerCardId = pair.PrimaryCardId;
            }
        }
    }
}
