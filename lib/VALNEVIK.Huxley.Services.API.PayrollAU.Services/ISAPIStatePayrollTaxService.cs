/*
 * Adds three void members to the state payroll tax contract. Each takes the caller's data session
 * and one category id: a wages, deduction or superannuation category. The id is removed from the
 * taxable categories.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the StatePayrollTax service.
    /// </summary>
    public interface ISAPIStatePayrollTaxService : IIntStatePayrollTaxService, ISAPIBusinessObjectService<IStatePayrollTax>
    {
        void RemoveTaxableWagesPayrollCategory(IDataSession ds, int wagesPayrollCategoryId);

        void RemoveTaxableDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId);

        void RemoveTaxableSuperannuationPayrollCategory(IDataSession ds, int superPayrollCategoryId);
    }
}
