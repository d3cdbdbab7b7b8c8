using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Aspects
{
    /// <summary>
    /// A part of the company file that keeps account ids: moves the secondary's references to the primary when two
    /// records are combined.
    /// </summary>
    public interface ICombineAccounts
    {
        void CombineAccounts(IUnitOfWork uow, IAccountPair pair);
    }
}
