/*
 * Gives inventory move events their repository: the shared business-event base reads and saves the
 * event, and this class adds a factory for blank move lines and a count of inventoried item rows.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Inventory moves, read with their lines.
    /// </summary>
    public class InventoryMoveEventRepository : BusinessEventRepositoryBase<InventoryMoveEvent, ISAPIInventoryMoveEvent>, IInventoryMoveEventRepository
    {
        /// <summary>
        /// Builds a line with default values only; nothing is added to any table here.
        /// </summary>
        public IInventoryMoveEventLine GetNewLine()
        {
            return new InventoryMoveEventLine();
        }

        public int HasInventoriedItem(VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow)
        {
            // Counts every InventoriedItem row, not only those tied to a move, so 0 means no item
            // has an inventoried part; the cast throws InvalidCastException if the unit of work is
            // not a HuxleyDataContext.
            return ((VALNEVIK.Huxley.DataAccessLayer.HuxleyDataContext)uow).GetTable<InventoriedItem>().Count();
        }
    }
}
