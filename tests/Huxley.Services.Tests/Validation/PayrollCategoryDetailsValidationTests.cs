/*
 * Drives the deduction category and employee payroll details services, using data first inserted
 * directly through the data context. The deduction test refuses a basis whose stated category type
 * does not match the stored category, then saves the same object once the type is corrected. The
 * details test uses the InsertItem overload that reports results through an out parameter and
 * returns null when the save is refused, instead of throwing.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// The payroll categories' references and the employees' payroll details, refused and saved through their services.
    /// </summary>
    public class PayrollCategoryDetailsValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PayrollCategoryDetailsValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void DeductionCategory_ABasisNamingAWagesCategoryAsAWagesGroupIsRefused_NamedAsWagesItIsSaved()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // Record 1201 is a wages category and 1202 a wages group; their ids are fixed so
                // the refs below can name them.
                uow.GetTable<WagesPayrollCategory>().InsertOnSubmit(new WagesPayrollCategory { RecordID = 1201, Description = "Base salary", WageType = WagePayrollCategoryType.Salary });
                uow.GetTable<WagesGroupPayrollCategory>().InsertOnSubmit(new WagesGroupPayrollCategory { RecordID = 1202, Description = "Union wages" });
                uow.SubmitChanges();
            }
            var service = _file.Application.CreateService<IDeductionPayrollCategoryService>(_file.CompanyFile);
            var deduction = new DeductionPayrollCategory { Description = "Union fee", CalculationBasis = DeductionCalculationBasis.PercentageOfThisTypeOfWages };
            // Any non-header liability account serves as the deduction's account.
            deduction.AccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetAllItems().First(a => a.AccountType == AccountType.Liability && !a.IsHeader).Id;
            var basis = service.GetNewDeductionCalculationBasisPayrollCategoryRef();
            basis.PayrollCategoryTypeEnum = DeductionCalculationBasisPayrollCategoryType.WagesGroup;
            basis.PayrollCategoryId = 1201;
            deduction.CalculationBasisPayrollCategory = basis;
            var limit = service.GetNewDeductionLimitPayrollCategoryRef();
            // The limit names 1202 as a wages group, which it is, so it adds no result of its own;
            // the single refusal comes from the basis.
            limit.PayrollCategoryTypeEnum = DeductionLimitPayrollCategoryType.WagesGroup;
            limit.PayrollCategoryId = 1202;
            deduction.LimitPayrollCategory = limit;

            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(deduction));
            var result = Assert.Single(refused.Results);
            // The refusal is raised at High severity, not Error.
            Assert.Equal((Severity.High, ValidationCodes.DeductionPayrollCategoryInvalidCalculationBasisCategory), (result.Severity, result.Code));

            basis.PayrollCategoryTypeEnum = DeductionCalculationBasisPayrollCategoryType.Wage;
            // The refused insert stored nothing, so the same object can be inserted again.
            Assert.True(service.InsertItem(deduction).Id > 0);
        }

        [Fact]
        public void PayrollDetails_ForACardThatIsNoEmployeeAreNotSaved_AnEmployeesAreSavedWithATaxFileNumberWarning()
        {
            var customer = new Card { Type = CardType.Customer, IsIndividual = true, Name = "Hemi" };
            var employee = new Card { Type = CardType.Employee, IsIndividual = true, Name = "Mere" };
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<Card>().InsertOnSubmit(customer);
                uow.GetTable<Card>().InsertOnSubmit(employee);
                uow.SubmitChanges();
            }
            var service = _file.Application.CreateService<IEmployeePayrollDetailsService>(_file.CompanyFile);
            var details = service.GetNewItem();
            details.EmployeeId = customer.Id;
            details.WagesExpenseAccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetAllItems().First(a => a.AccountType == AccountType.Expense && !a.IsHeader).Id;
            details.TaxFileNumber = "123 456 789";

            // The customer card is not an employee card, which gives a Critical result. The null
            // return and the lookup below both show that nothing was stored.
            Assert.Null(service.InsertItem(details, out var refused));
            Assert.Contains((Severity.Critical, ValidationCodes.PayrollDetailsNoEmployeeCard), refused.Select(r => (r.Severity, r.Code)));
            Assert.Null(service.GetEmployeePayrollDetailsByEmployee(customer.Id));

            details.EmployeeId = employee.Id;
            // The same details object, now pointing at the employee card, is saved. The tax file
            // number draws only a Warning, which does not stop the save.
            Assert.True(service.InsertItem(details, out var results).Id > 0);
            Assert.Equal((Severity.Warning, ValidationCodes.InvalidTfn), results.Select(r => (r.Severity, r.Code)).Single());
        }
    }
}
