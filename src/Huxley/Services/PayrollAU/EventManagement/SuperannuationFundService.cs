/*
 * Handles superannuation fund records for one company file. Deleting a fund first runs validation,
 * which reports blocking errors when the fund is the payroll default, is used by pay
 * superannuation entries or is a system fund, and a warning when employee payroll details point to
 * it. Before the delete itself, those employee references are cleared. Validation rules come from
 * the application's validation service, and new funds are created by the repository as system
 * items.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Linq;
using VALNEVIK.Huxley.API.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.Huxley.Services.API.PayrollAU;

using API = VALNEVIK.Huxley.API;
using BLL = VALNEVIK.Huxley.BusinessLayer;
using Enums = VALNEVIK.Huxley.API.Enums;

namespace Huxley.Services.PayrollAU.EventManagement
{
    [RegisterProfiledType(typeof(ISuperannuationFundService))]
    [EndpointContract(typeof(IIntSuperannuationFundService))]
    public class SuperannuationFundService : BusinessObjectService<ISuperannuationFund, ISAPISuperannuationFund>, ISAPISuperannuationFundService
    {

        public SuperannuationFundService(ICompanyFile cf) : base(cf) { }


        /// <summary>
        /// Collects the problems rather than stopping at the first, so a caller may receive several
        /// results; an empty list means no check found a problem.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(
            IDataSession ds,
            ISuperannuationFund itemToDelete)
        {
            List<IValidationResult> ret = new List<IValidationResult>();

            // The pay entries check runs only when the fund is not the default fund, so a default
            // fund reports just the default-fund error from this pair.
            if (IsReferencedByDefaultSuperFund(itemToDelete))
            {
               
                ret.Add(new VALNEVIK.Huxley.ValidationFramework.ValidationResult()
                {
                    BusinessObject = itemToDelete,
                    Code = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.SuperannuationFund_Delete_ReferencedByDefaultSuperFund_ErrorMessageProvider,
                    Severity = VALNEVIK.Huxley.API.Core.Validation.Severity.Error
                });
            }
            else if (IsReferencedByPaySuperannuationEntries(ds, itemToDelete))
            {
                ret.Add(new VALNEVIK.Huxley.ValidationFramework.ValidationResult()
                {
                    BusinessObject = itemToDelete,
                    Code = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.SuperannuationFund_Delete_ReferencedByPayTransactions_ErrorMessageProvider,
                    Severity = VALNEVIK.Huxley.API.Core.Validation.Severity.Error
                });
            }



            // Checked independently of the errors above; references from employee payroll details
            // give only a warning, and OnBeforeItemDelete clears them.
            if (IsReferencedByCardPayrollDetails(ds, itemToDelete))
            {
                ret.Add(new VALNEVIK.Huxley.ValidationFramework.ValidationResult()
                {
                    BusinessObject = itemToDelete,
                    Code = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.SuperannuationFund_Delete_ReferencedByCardPayrollDetails_HardWarningMessageProvider,
                    Severity = VALNEVIK.Huxley.API.Core.Validation.Severity.Warning
                });
            }

            // System funds give an error regardless of references.
            if (itemToDelete.IsSystem)
            {
                ret.Add(new VALNEVIK.Huxley.ValidationFramework.ValidationResult()
                {
                    BusinessObject = itemToDelete,
                    Code = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.SuperannuationFund_Delete_SystemFund_ErrorMessageProvider,
                    Severity = VALNEVIK.Huxley.API.Core.Validation.Severity.Error
                });
            }

            return ret;
        }

        /// <summary>
        /// Compares against the default fund id in the payroll settings; missing settings count as
        /// not referenced.
        /// </summary>
        private Boolean IsReferencedByDefaultSuperFund(ISuperannuationFund itemToDelete)
        {
            var service = CompanyFile.Application.CreateService<IPayrollSettingsService>(CompanyFile);
            IPayrollSettings payrollSettings = service.GetPayrollSettings();
            if (payrollSettings != null && payrollSettings.DefaultSuperannuationFundId == itemToDelete.Id)
            {
                return true;
            }
            return false;
        }

        private Boolean IsReferencedByPaySuperannuationEntries(IDataSession ds, ISuperannuationFund itemToDelete)
        {
            // The service is cast to the SAPI interface to reach the session-aware
            // HasReferenceToSuperFund check.
            var service = (ISAPIPaySuperannuationEventService)CompanyFile.Application.CreateService<IPaySuperannuationEventService>(CompanyFile);

            return service.HasReferenceToSuperFund(ds, itemToDelete.Id);
        }

        private Boolean IsReferencedByCardPayrollDetails(IDataSession ds, ISuperannuationFund itemToDelete)
        {
            var service = CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile) as ISAPIEmployeePayrollDetailsService;

            return service.HasReferencedToSuperannuationFund(ds, itemToDelete.Id);
        }

        protected override void OnBeforeItemDelete(IDataSession ds, ISuperannuationFund itemToDelete)
        {
            // We have to first remove the superFund reference on the CardPayroll details. (ONLY If we are able to delete it)
            base.OnBeforeItemDelete(ds, itemToDelete);
            // Runs in the same session as the delete, clearing the fund id from the employee
            // payroll details that validation only warned about.
            var service = CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile) as ISAPIEmployeePayrollDetailsService;
            service.RemoveSuperannuationFundReferenced(ds, itemToDelete.Id);

        }

        /// <summary>
        /// Typed view of the base Repository used by both new-item methods; the cast throws if the
        /// repository is of another type.
        /// </summary>
        private ISuperannuationFundRepository SuperannuationFundRepository => (ISuperannuationFundRepository)this.Repository;

        /// <summary>
        /// Both this and GetNewSuperannuationFund return the repository's new system item.
        /// </summary>
        public ISAPISuperannuationFund GetNewSystemItem()
        {
            return SuperannuationFundRepository.GetNewSystemItem();
        }

        /// <summary>
        /// Rules come from the application validation service for the requested type, not from the
        /// base implementation.
        /// </summary>
        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return ((ISAPIValidationService)CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(CompanyFile)).GetInterfaceValidationRules(t);
        }


        /// <summary>
        /// Same repository call as GetNewSystemItem, so a fund created here is whatever that method
        /// builds.
        /// </summary>
        public ISuperannuationFund GetNewSuperannuationFund()
        {
            return SuperannuationFundRepository.GetNewSystemItem();
        }

    }
}
