/*
 * Checks that a state payroll tax item drops a payroll category from its taxable list when that
 * category is removed. Removal is done either through the tax service's own removal method or by
 * deleting a deduction category through its own service. Each test builds a tax item with taxable
 * category references, saves it, changes the categories and re-reads the item to see what is left.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class StatePayrollTaxServiceTests : IClassFixture<TestPayrollCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public StatePayrollTaxServiceTests(TestPayrollCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void RemovingAWagesCategory_TakesItOffTheTaxableList()
        {
            var wagesId = _file.Service<IWagesPayrollCategoryService>().Category("Base Hourly");
            var deductionId = _file.Service<IDeductionPayrollCategoryService>().Category("Union Fee");

            var service = _file.Application.CreateService<IStatePayrollTaxService>(_file.CompanyFile);
            var tax = service.GetNewItem();
            // One wages reference and one deduction reference are added, each tagged with its
            // category type, so removing the wages one should leave exactly one behind.
            foreach (var (id, type) in new[] { (wagesId, StatePayrollTaxPayrollCategoryType.Wage), (deductionId, StatePayrollTaxPayrollCategoryType.Deduction) })
            {
                var taxable = service.GetNewStatePayrollTaxPayrollCategoryRef();
                taxable.PayrollCategoryId = id;
                taxable.PayrollCategoryTypeEnum = type;
                tax.TaxablePayrollCategories.Add(taxable);
            }
            tax = service.InsertItem(tax);

            // Before removal, the wages category must be among the allowable taxable categories.
            Assert.Contains(service.GetAllAllowableTaxablePayrollCategories(), c => c.PayrollCategoryId == wagesId);

            // The removal runs inside a unit of work and only reaches the store through
            // SubmitChanges.
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                ((ISAPIStatePayrollTaxService)service).RemoveTaxableWagesPayrollCategory(uow, wagesId);
                uow.SubmitChanges();
            }

            // Single checks that the deduction reference, and nothing else, is left.
            var left = service.GetItemById(tax.Id).TaxablePayrollCategories.Single();
            Assert.Equal(deductionId, left.PayrollCategoryId);
            // The tax item itself cannot be deleted: DeleteItem throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => ((IDeletingService)service).DeleteItem(tax.Id));
        }

        [Fact]
        public void DeletingADeductionCategory_TakesItOffTheTaxableList()
        {
            var deductions = _file.Service<IDeductionPayrollCategoryService>();
            var deduction = deductions.GetNewItem();
            deduction.Description = "Salary Sacrifice Car";
            deduction = deductions.InsertItem(deduction);
            var service = _file.Application.CreateService<IStatePayrollTaxService>(_file.CompanyFile);
            var tax = service.GetNewItem();
            var taxable = service.GetNewStatePayrollTaxPayrollCategoryRef();
            taxable.PayrollCategoryId = deduction.Id;
            taxable.PayrollCategoryTypeEnum = StatePayrollTaxPayrollCategoryType.Deduction;
            tax.TaxablePayrollCategories.Add(taxable);
            tax = service.InsertItem(tax);

            ((IDeletingService)deductions).DeleteItem(deduction.Id);

            Assert.Empty(service.GetItemById(tax.Id).TaxablePayrollCategories);
        }
    }
}
