using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The tax payroll categories of a company file.
    /// </summary>
    public class TaxPayrollCategoryRepository : AccountPayrollCategoryRepositoryBase<TaxPayrollCategory, ISAPITaxPayrollCategory>, ITaxPayrollCategoryRepository
    {
        protected override IEnumerable<IPayrollCategoryRef> References(TaxPayrollCategory c)
        {
            return Enumerable.Empty<IPayrollCategoryRef>();
        }

        /// <summary>
        /// The tax category whose description is the name, ignoring case; null when there is none.
        /// </summary>
        public ISAPITaxPayrollCategory GetTaxPayrollCategoryByName(IDataSession ds, string name)
        {
            return ByName(ds, name);
        }
    }
}
