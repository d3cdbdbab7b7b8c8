using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A state payroll tax of the company file.
    /// </summary>
    public interface IStatePayrollTax : IAggregateRoot
    {
        int Id { get; }

        IList<IStatePayrollTaxPayrollCategoryRef> TaxablePayrollCategories { get; }
    }
}
