using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Aspects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Moves everything that names the secondary card onto the primary when two cards are combined: events, orders,
    /// quotes, templates and journal transactions, contact logs, jobs, activity slips, items' suppliers, tax codes and
    /// settings (its balance, registers and foreign balances are merged by the card service).
    /// </summary>
    public class CardReferencesCombiner : ICombineCards
    {
        public void CombineCards(IUnitOfWork uow, ICardPair pair)
        {
            EntityReferences.Move((HuxleyDataContext)uow, "Card", pair.SecondaryCardId, pair.PrimaryCardId, "CardId", "CustomerId", "SupplierId", "AccountantId");
        }
    }
}
