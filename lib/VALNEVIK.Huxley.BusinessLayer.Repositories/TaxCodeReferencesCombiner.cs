using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Aspects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Moves the tax code's uses when two tax codes are combined: the accounts that default to the secondary code
    /// default to the primary.
    /// </summary>
    public class TaxCodeReferencesCombiner : ICombineTaxCodes
    {
        public void CombineTaxCodes(IUnitOfWork uow, ITaxCodePair pair)
        {
            var context = (HuxleyDataContext)uow;
            foreach (var account in context.Set<Account>().Where(a => a.TaxCodeRecordId == pair.SecondaryTaxCodeId))
            {
                account.TaxCodeRecordId = pair.PrimaryTaxCodeId;
            }
        }
    }
}
