/*
 * Manages after-tax superannuation deduction payroll categories on top of the generic
 * SuperannuationPayrollCategoryService, which is bound to this category's repository, API entity
 * and service-entity types. When a category is saved, the base update runs first. If the
 * calculation basis has moved into or out of UserDefined, the employee payroll details service
 * then converts that category's employee lines in the same unit of work. New items are given the
 * company file's default super payable account. The reference checks pass the caller's session
 * straight to the repository.
 */
namespace Huxley.Services.PayrollAU.EventManagement
{
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Enums.Payroll;
    using VALNEVIK.Huxley.API.Services.PayrollAU;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Services;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Services.Validation.Result;
    using VALNEVIK.Huxley.Utilities.IO;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
    using VALNEVIK.Huxley.Services.API.PayrollAU.Services;

    using API = VALNEVIK.Huxley.API;
    using BusinessLayerAPI = VALNEVIK.Huxley.BusinessLayer.API;

    /// <summary>
    /// Supports the services for superannuation deduction after tax payroll category.
    /// </summary>
    [RegisterProfiledType(typeof(API.Services.PayrollAU.ISuperannuationDeductionAfterTaxPayrollCategoryService))]
    [EndpointContract(typeof(API.Services.PayrollAU.IIntSuperannuationDeductionAfterTaxPayrollCategoryService))]
    public class SuperannuationDeductionAfterTaxPayrollCategoryService :
        SuperannuationPayrollCategoryService
            <BusinessLayerAPI.Repositories.ISuperannuationDeductionAfterTaxPayrollCategoryRepository,
            API.Entities.PayrollAU.ISuperannuationDeductionAfterTaxPayrollCategory,
            ISAPISuperannuationDeductionAfterTaxPayrollCategory>,
        ISAPISuperannuationDeductionAfterTaxPayrollCategoryService,
        API.Services.PayrollAU.ISuperannuationDeductionAfterTaxPayrollCategoryService
    {
        /// <summary>
        /// Hands the company file to the base class; later members reach services and default
        /// account settings through CompanyFile.
        /// </summary>
        public SuperannuationDeductionAfterTaxPayrollCategoryService(API.Core.ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// Updates the item to repository.
        /// </summary>
        /// <param name="ds">The session.</param>
        /// <param name="item">The item.</param>
        protected override void UpdateItemToRepository(
            IUnitOfWork ds,
            ISAPISuperannuationDeductionAfterTaxPayrollCategory item)
        {
            // The base update runs before any employee lines are touched, so the category is
            // written first, and both steps share the unit of work ds.
            base.UpdateItemToRepository(ds, item);
            // Created through the application's service factory for this company file and cast to
            // the ISAPI interface, because that interface exposes the line-conversion methods that
            // take a unit of work.
            var empPayrollService =
                this.CompanyFile.Application.CreateService<API.Services.PayrollAU.IEmployeePayrollDetailsService>(
                    this.CompanyFile) as ISAPIEmployeePayrollDetailsService;
            // Only a change across the UserDefined boundary does anything. For example, an
            // original non-UserDefined basis with a new UserDefined basis takes this branch.
            // UserDefined to UserDefined, or a change between two other bases, calls neither
            // method.
            if (item.OriginalCalculationBasis != SuperannuationCalculationBasis.UserDefined
                && item.CalculationBasis == SuperannuationCalculationBasis.UserDefined)
            {
                // Converts the employee lines tied to this category id into user-defined lines.
                empPayrollService.ChangeSuperannuationDeductionAfterTaxToUserDefineLine(ds, item.Id);
            }
            else if (item.OriginalCalculationBasis == SuperannuationCalculationBasis.UserDefined
                     && item.CalculationBasis != SuperannuationCalculationBasis.UserDefined)
            {
                // This is the reverse case: the basis has left UserDefined, so lines for this
                // category id become after-tax super deduction lines again.
                empPayrollService.ChangeUserDefineToSuperannuationDeductionAfterTaxLine(ds, item.Id);
            }
        }
        
        /// <summary>
        /// Gets a new item.
        /// </summary>
        /// <returns>
        /// new item
        /// </returns>
        public override API.Entities.PayrollAU.ISuperannuationDeductionAfterTaxPayrollCategory GetNewItem(
            int grossWagesPayrollCategoryId)
        {
            // The base builds the item for the given gross wages category; this override only adds
            // the account.
            var result = base.GetNewItem(grossWagesPayrollCategoryId);

            // The DefaultSuperPayableAccount setting is read on each call, so a change to that
            // setting affects only items created afterwards.
            result.AccountId =
                this.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(
                    DefaultAccountSettingType.DefaultSuperPayableAccount).AccountId.Value;

            return result;
        }

        /// <summary>
        /// This overload takes no gross wages category id, but it sets the same default account as
        /// the overload above.
        /// </summary>
        public override API.Entities.PayrollAU.ISuperannuationDeductionAfterTaxPayrollCategory GetNewItem()
        {
            var result = base.GetNewItem();

            result.AccountId =
                this.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(
                    DefaultAccountSettingType.DefaultSuperPayableAccount).AccountId.Value;
            // New items from this overload start with no STP category, and this is assigned after
            // the base has created the item.
            result.StpCategory = API.Enums.STPCategory.None;

            return result;
        }

        /// <summary>
        /// Have references to deduction payroll category
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="deductionPayrollCategoryId">The dedution payroll Category Id.</param>
        /// <returns></returns>
        public bool HasReferenceToDeductionPayrollCategory(API.Core.IDataSession session, int deductionPayrollCategoryId)
        {
            // This lookup and the ones below add no logic; each returns the repository's answer
            // for the given session and id.
            return this.Repository.HasReferenceToDeductionPayrollCategory(session, deductionPayrollCategoryId);
        }

        /// <summary>
        /// Have references to hourly wages payroll category
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="hourlyPayrollCategoryId">The hourly payroll category id.</param>
        /// <returns></returns>
        public bool HasReferenceToHourlyWagesPayrollCategory(API.Core.IDataSession session, int hourlyPayrollCategoryId)
        {
            return this.Repository.HasReferenceToDeductionPayrollCategory(session, hourlyPayrollCategoryId);
        }

        /// <summary>
        /// HaS the reference to salary wages payroll category.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="salaryPayrollCategoryId">The salary payroll category id.</param>
        /// <returns></returns>
        public bool HasReferenceToSalaryWagesPayrollCategory(API.Core.IDataSession session, int salaryPayrollCategoryId)
        {
            return this.Repository.HasReferenceToDeductionPayrollCategory(session, salaryPayrollCategoryId);
        }

        /// <summary>
        /// Have references to superannuation payroll category
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="superannuationPayrollCategoryId">The superannuation payroll category id.</param>
        /// <returns></returns>
        public bool HasReferenceToSuperannuationPayrollCategory(API.Core.IDataSession session, int superannuationPayrollCategoryId)
        {
            return this.Repository.HasReferenceToSuperannuationPayrollCategory(session, superannuationPayrollCategoryId);
        }

        /// <summary>
        /// Asks the repository whether the account id is referenced, using the caller's session
        /// unchanged.
        /// </summary>
        public bool IsAccountReferenced(API.Core.IDataSession session, int accountId)
        {
            return this.Repository.IsAccountReferenced(session, accountId);
        }
    }
}
