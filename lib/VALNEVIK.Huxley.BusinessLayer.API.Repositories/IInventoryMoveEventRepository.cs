/*
 * Declares the inventory move event repository, adding a line factory and a count of inventoried
 * items taken in a unit of work.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IInventoryMoveEventRepository : IRepository<ISAPIInventoryMoveEvent>
    {
        IInventoryMoveEventLine GetNewLine();

    /// <summary>The number of inventoried items in the file.</summary>
    int HasInventoriedItem(VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow);
    }
}
