using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Aspects
{
    /// <summary>
    /// A part of the company file that keeps card ids: moves the secondary's references to the primary when two
    /// records are combined.
    /// </summary>
    public interface ICombineCards
    {
        void CombineCards(IUnitOfWork uow, ICardPair pair);
    }
}
