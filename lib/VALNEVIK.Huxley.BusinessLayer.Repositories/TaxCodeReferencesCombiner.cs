using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Aspects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Moves everything that names the secondary tax code onto the primary when two tax codes are combined: tax
    /// transactions and their components, event and template lines, accounts, cards, items, activities and
    /// preferences.
    /// </summary>
    public class TaxCodeReferencesCombiner : ICombineTaxCodes
    {
        public void CombineTaxCodes(IUnitOfWork uow, ITaxCodePair pair)
        {
            EntityReferences.Move((HuxleyDataContext)uow, "TaxCode", pair.SecondaryTaxCodeId, pair.PrimaryTaxCodeId, "TaxCodeId", "TaxCodeRecordId");
        }
    }
}
