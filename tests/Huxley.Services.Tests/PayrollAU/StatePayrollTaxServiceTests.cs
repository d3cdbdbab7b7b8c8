using System;
using System.Linq;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class StatePayrollTaxServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public StatePayrollTaxServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void RemovingAWagesCategory_TakesItOffTheTaxableList()
        {
            int wagesId, deductionId;
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var wages = new WagesPayrollCategory { Description = "Base Hourly" };
                var deduction = new DeductionPayrollCategory { Description = "Union Fee" };
                uow.GetTable<WagesPayrollCategory>().InsertOnSubmit(wages);
                uow.GetTable<DeductionPayrollCategory>().InsertOnSubmit(deduction);
                uow.SubmitChanges();
                wagesId = wages.RecordID;
                deductionId = deduction.RecordID;
            }
            Assert.NotEqual(wagesId, deductionId);

            var service = _file.Application.CreateService<IStatePayrollTaxService>(_file.CompanyFile);
            var tax = service.GetNewItem();
            foreach (var (id, type) in new[] { (wagesId, StatePayrollTaxPayrollCategoryType.Wage), (deductionId, StatePayrollTaxPayrollCategoryType.Deduction) })
            {
                var taxable = service.GetNewStatePayrollTaxPayrollCategoryRef();
                taxable.PayrollCategoryId = id;
                taxable.PayrollCategoryTypeEnum = type;
                tax.TaxablePayrollCategories.Add(taxable);
            }
            tax = service.InsertItem(tax);

            Assert.Equal(2, service.GetAllAllowableTaxablePayrollCategories().Count());

            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                ((ISAPIStatePayrollTaxService)service).RemoveTaxableWagesPayrollCategory(uow, wagesId);
                uow.SubmitChanges();
            }

            var left = service.GetItemById(tax.Id).TaxablePayrollCategories.Single();
            Assert.Equal(deductionId, left.PayrollCategoryId);
            Assert.Throws<NotSupportedException>(() => ((IDeletingService)service).DeleteItem(tax.Id));
        }
    }
}
