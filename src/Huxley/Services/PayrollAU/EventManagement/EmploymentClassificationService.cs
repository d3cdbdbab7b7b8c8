/*
 * Handles employment classifications, at the points where they link to employees' payroll details
 * and to pay runs. Delete validation adds a warning when any employee's payroll details reference
 * the classification. The pre-delete hook then clears those references and the pay-run filter
 * references in the delete's session. After an insert, the pay-run service is told the new ids in
 * a separate writable unit of work that this class commits. Both pay-run steps are skipped when no
 * pay-run service is returned.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Resources;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ServiceModel;

namespace Huxley.Services.PayrollAU.EventManagement
{
    [RegisterProfiledType(typeof(IEmploymentClassificationService), VALNEVIK.Huxley.API.Configuration.ProductCode.Undefined, VALNEVIK.Huxley.API.Configuration.ComplianceRegion.Undefined)]
    [EndpointContract(typeof(IIntEmploymentClassificationService))]
    public class EmploymentClassificationService : BusinessObjectService<IEmploymentClassification, ISAPIEmploymentClassification>, ISAPIEmploymentClassificationService, ISAPIBusinessObjectService<IEmploymentClassification>, IIntBusinessObjectService<IEmploymentClassification>, IBusinessObjectService<IEmploymentClassification>, IDeletingService, IBusinessObjectServiceBase, IService, IServiceBase, IValidator, IIntBusinessObjectServiceBase, ISAPIAggregateValidatingService, IAggregateValidator, IIntEmploymentClassificationService, IEmploymentClassificationService
    {
        private IEmploymentClassificationRepository EmploymentClassificationRepository
        {
            get
            {
                return (IEmploymentClassificationRepository)(object)base.Repository;
            }
        }

        public EmploymentClassificationService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Returns either an empty list or a single Warning (4747).
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IEmploymentClassification itemToDelete)
        {
            List<IValidationResult> list = new List<IValidationResult>();
            if (IsReferencedByCardPaymentDetails(ds, itemToDelete))
            {
                list.Add((IValidationResult)new ValidationResult
                {
                    BusinessObject = (object)itemToDelete,
                    Code = (ValidationCodes)4747,
                    Severity = Severity.Warning
                });
            }
            return list;
        }

        /// <summary>
        /// Asks the employee payroll details service whether any record references this
        /// classification id.
        /// </summary>
        private bool IsReferencedByCardPaymentDetails(IDataSession ds, IEmploymentClassification itemToDelete)
        {
            ISAPIEmployeePayrollDetailsService employeePayrollDetailsService = base.CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(base.CompanyFile) as ISAPIEmployeePayrollDetailsService;
            return employeePayrollDetailsService.HasReferencedToEmploymentClassification(ds, itemToDelete.Id);
        }

        /// <summary>
        /// The references are removed in the delete's session so that they go together with the
        /// delete.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, IEmploymentClassification itemToDelete)
        {
            base.OnBeforeItemDelete(ds, itemToDelete);
            ISAPIEmployeePayrollDetailsService employeePayrollDetailsService = base.CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(base.CompanyFile) as ISAPIEmployeePayrollDetailsService;
            employeePayrollDetailsService.RemoveEmploymentClassificationReferenced(ds, itemToDelete.Id);
            // Created as IPayRunService and then as-cast. The null check below covers both a
            // missing service and a failed cast, and in either case the filter clean-up is
            // skipped.
            ISAPIPayRunService iSAPIPayRunService = base.CompanyFile.Application.CreateService<IPayRunService>(base.CompanyFile) as ISAPIPayRunService;
            if (iSAPIPayRunService != null)
            {
                iSAPIPayRunService.RemoveReferenceToEmploymentClassificationForAllFilters(ds, itemToDelete.Id);
            }
        }

        /// <summary>
        /// Runs after the base insert handling and uses its own unit of work, so the pay-run update
        /// is not part of the insert's session.
        /// </summary>
        protected override void OnAfterItemsInserted(IEnumerable<IEmploymentClassification> items)
        {
            base.OnAfterItemsInserted(items);
            using (IUnitOfWork unitOfWork = base.CompanyFile.GetNewUnitOfWork(isReadOnly: false))
            {
                // Requested directly as the SAPI interface. When the result is null, no pay-run
                // handling happens, but the unit of work is still submitted.
                ISAPIPayRunService iSAPIPayRunService = base.CompanyFile.Application.CreateService<ISAPIPayRunService>(base.CompanyFile);
                if (iSAPIPayRunService != null)
                {
                    // The new classifications are reduced to an id array, and the pay-run service
                    // receives only those ids.
                    iSAPIPayRunService.HandleNewEmploymentClassifications((IDataSession)(object)unitOfWork, items.Select((IEmploymentClassification ec) => ec.Id).ToArray());
                }
                // Commits the pay-run changes made in this unit of work before it is disposed.
                unitOfWork.SubmitChanges();
            }
        }
    }
}
