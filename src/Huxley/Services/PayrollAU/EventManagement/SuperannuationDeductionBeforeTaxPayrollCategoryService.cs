/*
 * Manages before-tax superannuation deduction payroll categories through the generic
 * SuperannuationPayrollCategoryService, bound to this category's repository, API entity and
 * service-entity types. A save first runs the base update in the given unit of work. When the
 * calculation basis crosses into or out of UserDefined, the save then asks the employee payroll
 * details service to rewrite that category's employee lines in the same unit of work. Both
 * GetNewItem overloads fill in the default super payable account, and the reference queries
 * delegate directly to the repository.
 */
namespace Huxley.Services.PayrollAU.EventManagement
{
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Enums.Payroll;
    using VALNEVIK.Huxley.API.Services.Core;
    using VALNEVIK.Huxley.API.Services.PayrollAU;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Services;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Services.Validation.Result;
    using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
    using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
    using VALNEVIK.Huxley.Utilities.IO;
    using VALNEVIK.Huxley.ServiceModel;

    using API = VALNEVIK.Huxley.API;
    using BusinessLayerAPI = VALNEVIK.Huxley.BusinessLayer.API;

    [RegisterProfiledType(typeof(API.Services.PayrollAU.ISuperannuationDeductionBeforeTaxPayrollCategoryService))]
    [EndpointContract(typeof(API.Services.PayrollAU.IIntSuperannuationDeductionBeforeTaxPayrollCategoryService))]
    public class SuperannuationDeductionBeforeTaxPayrollCategoryService :
        SuperannuationPayrollCategoryService
            <BusinessLayerAPI.Repositories.ISuperannuationDeductionBeforeTaxPayrollCategoryRepository,
            API.Entities.PayrollAU.ISuperannuationDeductionBeforeTaxPayrollCategory,
            ISAPISuperannuationDeductionBeforeTaxPayrollCategory>,
        ISAPISuperannuationDeductionBeforeTaxPayrollCategoryService,
        API.Services.PayrollAU.ISuperannuationDeductionBeforeTaxPayrollCategoryService
    {
        /// <summary>
        /// The base class keeps the company file, which supplies the service factory and default
        /// account settings used below.
        /// </summary>
        public SuperannuationDeductionBeforeTaxPayrollCategoryService(API.Core.ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// Updates the item to repository.
        /// </summary>
        /// <param name="ds">The session.</param>
        /// <param name="item">The item.</param>
        protected override void UpdateItemToRepository(
            IUnitOfWork ds,
            ISAPISuperannuationDeductionBeforeTaxPayrollCategory item)
        {
            // The category is persisted by the base before its employee lines are converted; both
            // calls share ds, so they belong to one unit of work.
            base.UpdateItemToRepository(ds, item);
            // Resolved from the application for this company file and cast to the ISAPI interface,
            // which provides the conversion methods taking ds.
            var empPayrollService =
                this.CompanyFile.Application.CreateService<API.Services.PayrollAU.IEmployeePayrollDetailsService>(
                    this.CompanyFile) as ISAPIEmployeePayrollDetailsService;
            // A worked case: original basis UserDefined and new basis anything else skips this
            // branch and takes the else-if. If neither or both are UserDefined, no employee lines
            // change.
            if (item.OriginalCalculationBasis != SuperannuationCalculationBasis.UserDefined
                && item.CalculationBasis == SuperannuationCalculationBasis.UserDefined)
            {
                // Employee lines referring to this category id are switched to user-defined lines.
                empPayrollService.ChangeSuperannuationDeductionBeforeTaxToUserDefineLine(ds, item.Id);
            }
            else if (item.OriginalCalculationBasis == SuperannuationCalculationBasis.UserDefined
                     && item.CalculationBasis != SuperannuationCalculationBasis.UserDefined)
            {
                // The basis has moved away from UserDefined, so lines for this category id go back
                // to before-tax super deduction lines.
                empPayrollService.ChangeUserDefineToSuperannuationDeductionBeforeTaxLine(ds, item.Id);
            }
        }

        /// <summary>
        /// Gets a new item.
        /// </summary>
        /// <returns>new item</returns>
        public override API.Entities.PayrollAU.ISuperannuationDeductionBeforeTaxPayrollCategory GetNewItem(
            int grossWagesPayrollCategoryId)
        {
            // The base creates the item for the given gross wages category id; only the account is
            // added here.
            var result = base.GetNewItem(grossWagesPayrollCategoryId);

            // Looked up from the DefaultSuperPayableAccount setting at creation time, so the new
            // item points at whatever account that setting names now.
            result.AccountId =
                this.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(
                    DefaultAccountSettingType.DefaultSuperPayableAccount).AccountId.Value;

            return result;
        }

        public override API.Entities.PayrollAU.ISuperannuationDeductionBeforeTaxPayrollCategory GetNewItem()
        {
            // Same steps as the overload with an id, but the base builds the item without a gross
            // wages category.
            var result = base.GetNewItem();

            result.AccountId =
                this.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(
                    DefaultAccountSettingType.DefaultSuperPayableAccount).AccountId.Value;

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
            // Each reference query returns the repository's result for the caller's session and
            // id, with nothing added here.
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
            // Passes the hourly wages category id to the repository's hourly wages reference
            // check.
            return this.Repository.HasReferenceToHourlyWagesPayrollCategory(session, hourlyPayrollCategoryId);
        }

        /// <summary>
        /// HaS the reference to salary wages payroll category.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="salaryPayrollCategoryId">The salary payroll category id.</param>
        /// <returns></returns>
        public bool HasReferenceToSalaryWagesPayrollCategory(API.Core.IDataSession session, int salaryPayrollCategoryId)
        {
            return this.Repository.HasReferenceToHourlyWagesPayrollCategory(session, salaryPayrollCategoryId);
        }

        /// <summary>
        /// Have references to superannuation payroll category
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="superannuationPayrollCategoryId">The superannuation payroll category id.</param>
        /// <returns></returns>
        public bool HasReferenceToSuperannuationPayrollCategory(API.Core.IDataSession session, int superannuationPayrollCategoryId)
        {
            // Checks through the repository whether categories of this type refer to the given
            // superannuation category id.
            return this.Repository.HasReferenceToSuperannuationPayrollCategory(session, superannuationPayrollCategoryId);
        }

        public bool IsAccountReferenced(API.Core.IDataSession session, int accountId)
        {
            // The repository decides whether the account id is in use, using the session passed
            // in.
            return this.Repository.IsAccountReferenced(session, accountId);
        }
    }
}
