/*
 * Manages superannuation expense payroll categories for one company file, building on the shared
 * superannuation category base. Saving a category can convert its employee payroll detail lines
 * when the calculation basis moves to or from user defined. New categories get their accounts from
 * the company's default account settings. Bulk rate updates write the new percentages and mark the
 * super rate assistant as pending in one unit of work, which is committed at the end. Wage
 * exemptions are added to or removed from every superannuation guarantee category inside the
 * caller's data session, without committing.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace Huxley.Services.PayrollAU.EventManagement
{
    [RegisterProfiledType(typeof(ISuperannuationExpensePayrollCategoryService))]
    [EndpointContract(typeof(IIntSuperannuationExpensePayrollCategoryService))]
    public class SuperannuationExpensePayrollCategoryService : SuperannuationPayrollCategoryService<ISuperannuationExpensePayrollCategoryRepository, ISuperannuationExpensePayrollCategory, ISAPISuperannuationExpensePayrollCategory>, ISAPISuperannuationExpensePayrollCategoryService
    {
        public SuperannuationExpensePayrollCategoryService(ICompanyFile cf) : base(cf) { }

        /// <summary>
        /// Runs the base save first, then compares the stored and new calculation basis to decide
        /// whether employee payroll detail lines need converting within the same unit of work.
        /// </summary>
        protected override void UpdateItemToRepository(IUnitOfWork ds, ISAPISuperannuationExpensePayrollCategory item)
        {
            base.UpdateItemToRepository(ds, item);

            var EmployeePayrollDetailsService =
                CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile) as ISAPIEmployeePayrollDetailsService;


            // Only a change across the user defined boundary triggers conversion; for example
            // Salary to UserDefined converts expense lines to user defined lines, while Salary to
            // Salary does nothing.
            if (item.OriginalCalculationBasis != SuperannuationCalculationBasis.UserDefined && item.CalculationBasis == SuperannuationCalculationBasis.UserDefined)
            {
                EmployeePayrollDetailsService.ChangeSuperannuationExpenseToUserDefineLine(ds, item.Id);
            }
            else if (item.OriginalCalculationBasis == SuperannuationCalculationBasis.UserDefined && item.CalculationBasis != SuperannuationCalculationBasis.UserDefined)
            {
                // Reverse case: UserDefined to any other basis turns the user defined lines back
                // into superannuation expense lines.
                EmployeePayrollDetailsService.ChangeUserDefineToSuperannuationExpenseLine(ds, item.Id);
            }

        }

        /// <summary>
        /// Keeps the base initialisation and only sets the default contribution expense account;
        /// unlike the parameterless overload it leaves the expense account, STP category and basis
        /// as the base set them.
        /// </summary>
        public override ISuperannuationExpensePayrollCategory GetNewItem(int grossWagesPayrollCategoryId)
        {
            ISuperannuationExpensePayrollCategory item = base.GetNewItem(grossWagesPayrollCategoryId);
            item.AccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.SuperannuationContributionExpenseAccountCode).AccountId.Value;
            return item;
        }

        /// <summary>
        /// Fills a blank category with both default accounts, the superannuation expense STP
        /// category and a Salary calculation basis.
        /// </summary>
        public override ISuperannuationExpensePayrollCategory GetNewItem()
        {
            ISuperannuationExpensePayrollCategory item = base.GetNewItem();
            item.AccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.SuperannuationContributionExpenseAccountCode).AccountId.Value;
            item.ExpenseAccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.SuperannuationExpenseGeneralExpensesAccountCode).AccountId.Value;
            item.StpCategory = STPCategory.SuperannuationExpense;
            item.CalculationBasis = SuperannuationCalculationBasis.Salary;
            return item;
        }

        public bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId)
        {
            return Repository.HasReferenceToDeductionPayrollCategory(session, deductionPayrollCategoryId);
        }

        public bool HasReferenceToHourlyWagesPayrollCategory(IDataSession session, int hourlyPayrollCategoryId)
        {
            return Repository.HasReferenceToDeductionPayrollCategory(session, hourlyPayrollCategoryId);
        }

        public bool HasReferenceToSalaryWagesPayrollCategory(IDataSession session, int salaryPayrollCategoryId)
        {
            return Repository.HasReferenceToDeductionPayrollCategory(session, salaryPayrollCategoryId);
        }

        public bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId)
        {
            return Repository.HasReferenceToSuperannuationPayrollCategory(session, superannuationPayrollCategoryId);
        }

        public bool IsAccountReferenced(IDataSession session, int accountId)
        {
            return Repository.IsAccountReferenced(session, accountId);
        }

        /// <summary>
        /// The list is built inside the using block so the results are read before the unit of work
        /// opened with true is disposed.
        /// </summary>
        public IEnumerable<ISuperannuationExpensePayrollCategory> GetSuperannuationGuaranteeCategories()
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return Repository.GetSuperannuationGuaranteeCategories(uow).ToList();
            }
        }

        /// <summary>
        /// Percentages are written first, then the payroll settings flag, and only the final
        /// SubmitChanges commits both; an exception before it means this method submits nothing.
        /// </summary>
        public void UpdateSuperRatesForPayrollCategories(IDictionary<int, decimal> payrollCategoriesWithRates)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                // An empty dictionary skips the rate update but still marks the assistant pending
                // and commits.
                if (payrollCategoriesWithRates.Count > 0)
                {
                    UpdateCalculationBasisPercent(uow, payrollCategoriesWithRates);
                }
                UpdateSuperRateChangeAssistantFlag(uow);
                ((ISubmittableContext)uow).SubmitChanges();
            }
        }

        /// <summary>
        /// Loads the payroll settings through the repository factory and sets the super rate
        /// assistant state to Pending in the given unit of work.
        /// </summary>
        private void UpdateSuperRateChangeAssistantFlag(IUnitOfWork uow)
        {
            IPayrollSettingsRepository payrollSettingRepo = (IPayrollSettingsRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPIPayrollSettings>();
            var payrollSettings = (ISAPIPayrollSettings)payrollSettingRepo.GetPayrollSettings(uow);
            payrollSettings.SuperRateAssistantExecutionState = SuperRateAssistantState.Pending;
            payrollSettingRepo.Update(uow, payrollSettings);
        }

        private void UpdateCalculationBasisPercent(IUnitOfWork uow, IDictionary<int, decimal> payrollCategoriesWithRates)
        {
            var payrollCategories = Repository.GetMultipleItemsById(uow, payrollCategoriesWithRates.Keys);
            // Checked before any category is changed, so a single category whose contribution
            // basis is not Salary throws and aborts the whole batch with no updates.
            if (payrollCategories.Any(pc => pc.ContributionBasis != SuperannuationCalculationBasis.Salary))
            {
                throw new InvalidDataException("Payroll Categories were not valid");
            }

            foreach (var payrollCategory in payrollCategories)
            {
                // Looks up the rate by the category's id; for example {5: 9.5, 8: 10} sets
                // category 5 to 9.5 and category 8 to 10. Single throws if the category id is not
                // a key of the dictionary.
                payrollCategory.CalculationBasisPercentage = payrollCategoriesWithRates.Single(c => c.Key == payrollCategory.Id).Value;
                UpdateItem(uow, payrollCategory);
            }
        }



        /// <summary>
        /// Builds a wages exemption reference for the given wage category and adds it to each
        /// superannuation guarantee category within the caller's session.
        /// </summary>
        public void AddSuperGuaranteeWagesExemption(IDataSession ds, int wagePayrollCategoryId)
        {
            var exemptPayrollCategory = GetNewSuperannuationExemptPayrollCategoryRef();
            exemptPayrollCategory.PayrollCategoryTypeEnum = SuperExemptPayrollCategoryType.Wages;
            exemptPayrollCategory.PayrollCategoryId = wagePayrollCategoryId;

            var superGuaranteePayrollCategories = GetSuperannuationGuaranteeCategoriesInternal(ds);

            foreach (var superannPayrollCategory in superGuaranteePayrollCategories)
            {
                // Categories where Contains already finds the reference are skipped, so only
                // changed categories are saved.
                if (!superannPayrollCategory.ExemptPayrollCategories.Contains(exemptPayrollCategory))
                {
                    superannPayrollCategory.ExemptPayrollCategories.Add(exemptPayrollCategory);
                    // Saved through the no-validation update path rather than the normal validated
                    // update.
                    UpdateItemWithNoValidation(ds, superannPayrollCategory);
                }
            }
        }


        /// <summary>
        /// Mirror of the add: removes the matching wages exemption reference from each guarantee
        /// category that has it and saves only those.
        /// </summary>
        public void RemoveSuperGuaranteeWagesExemption(IDataSession ds, int wagePayrollCategoryId)
        {
            var exemptPayrollCategory = GetNewSuperannuationExemptPayrollCategoryRef();
            exemptPayrollCategory.PayrollCategoryTypeEnum = SuperExemptPayrollCategoryType.Wages;
            exemptPayrollCategory.PayrollCategoryId = wagePayrollCategoryId;

            var SGCs = GetSuperannuationGuaranteeCategoriesInternal(ds);
            foreach (var superannPayrollCategory in SGCs)
            {
                if (superannPayrollCategory.ExemptPayrollCategories.Contains(exemptPayrollCategory))
                {
                    superannPayrollCategory.ExemptPayrollCategories.Remove(exemptPayrollCategory);
                    UpdateItemWithNoValidation(ds, superannPayrollCategory);
                }
            }
        }


        /// <summary>
        /// The Cast is lazy and throws during enumeration if an item does not implement the SAPI
        /// interface.
        /// </summary>
        private IEnumerable<ISAPISuperannuationExpensePayrollCategory> GetSuperannuationGuaranteeCategoriesInternal(IDataSession ds)
        {
            return Repository.GetSuperannuationGuaranteeCategories(ds).Cast<ISAPISuperannuationExpensePayrollCategory>();
        }
    }
}
