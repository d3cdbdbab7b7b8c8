using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CardRepository : RepositoryBase<Card, ISAPICard>, ICardRepository
    {
        /// <summary>
        /// The card; an employee's card with its payroll details.
        /// </summary>
        public override ISAPICard GetItemById(IUnitOfWork uow, int id)
        {
            var card = (Card)base.GetItemById(uow, id);
            if (card != null && card.Type == CardType.Employee)
            {
                card.EmployeePayrollDetails = ((HuxleyDataContext)uow).GetTable<EmployeePayrollDetails>().Where(d => d.EmployeeId == id).ToList();
            }

            return card;
        }

        /// <summary>
        /// Whether a card with this id exists and is of this type.
        /// </summary>
        public bool CardIsType(IDataSession ds, int cardId, CardType cardType)
        {
            return Table(ds).Any(c => c.RecordID == cardId && c.Type == cardType);
        }
    }
}
