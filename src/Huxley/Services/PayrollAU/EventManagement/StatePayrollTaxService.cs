using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.API.Services.Validation;

namespace Huxley.Services.PayrollAU.EventManagement
{
    /// <summary>
    /// Methods for working with <c>StatePayrollTaxService</c> business objects.
    /// </summary>
    [RegisterProfiledType(typeof(IStatePayrollTaxService))]
	[EndpointContract(typeof(IIntStatePayrollTaxService))]
    public class StatePayrollTaxService :
        BusinessObjectService<IStatePayrollTax, ISAPIStatePayrollTax>,
        ISAPIStatePayrollTaxService
    {
        #region Constructor

        /// <summary>
        /// Initialises a new instance of the <c>StatePayrollTaxService</c> class with the specified database.
        /// </summary>
        /// <param name="cf">The company file to load from.</param>
        public StatePayrollTaxService(ICompanyFile cf)
            : base(cf)
        {
        }
        #endregion

        /// <summary>
        /// Every delete of a state payroll tax record throws, so these records can only be updated.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, IStatePayrollTax itemToDelete)
        {
            // Thrown before anything is removed, so the data session is left unchanged.
            throw new NotSupportedException("State Payroll Tax cannot be deleted.");
        }

        /// <summary>
        /// Casts the base Repository on each access to reach the category-based lookups.
        /// </summary>
        private IStatePayrollTaxRepository StatePayrollTaxRepository
        {
            get
            {
                return (IStatePayrollTaxRepository) Repository;
            }
        }

        /// <summary>
        /// Gets a new <c>StatePayrollTaxPayrollCategoryRef</c>.
        /// </summary>
        /// <returns>A new <c>StatePayrollTaxPayrollCategoryRef</c>.</returns>
        public IStatePayrollTaxPayrollCategoryRef GetNewStatePayrollTaxPayrollCategoryRef()
        {
            // Built here as a value object rather than by the repository, so no data session is
            // needed.
            return new StatePayrollTaxPayrollCategoryRefVO();
        }

        /// <summary>
        /// Removes the taxable wages payroll category. Since it can be save while this payroll category is removed, this function will loop over the affcted records and address it
        /// </summary>
        public void RemoveTaxableWagesPayrollCategory(IDataSession ds,  int wagesPayrollCategoryId)
        {
            // The reference is used both to find matching records and to remove the entry from
            // each, so removal depends on how the reference compares equal to the stored ones.
            var pcRef = this.GetNewStatePayrollTaxPayrollCategoryRef();
            pcRef.PayrollCategoryTypeEnum = StatePayrollTaxPayrollCategoryType.Wages;
            pcRef.PayrollCategoryId = wagesPayrollCategoryId;

            // Every record that lists the category is updated in the caller's session; if none
            // match, nothing changes.
            foreach (ISAPIStatePayrollTax statePayrollTax in this.StatePayrollTaxRepository.GetStatePayrollTaxByWages(ds,pcRef))
            {
                statePayrollTax.TaxablePayrollCategories.Remove(pcRef);
                // The updates stay in the caller's data session; saving them is left to the
                // caller.
                this.UpdateItem(ds, statePayrollTax, false);
            }
        }

        /// <summary>
        /// Removes the taxable deduction payroll category. Since it can be save while this payroll category is removed, this function will loop over the affcted records and address it
        /// </summary>
        public void RemoveTaxableDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId)
        {
            // The reference built here is used both to find the records and to remove the entry
            // from each.
            var pcRef = this.GetNewStatePayrollTaxPayrollCategoryRef();
            pcRef.PayrollCategoryTypeEnum = StatePayrollTaxPayrollCategoryType.Deduction;
            pcRef.PayrollCategoryId = deductionPayrollCategoryId;

            // Each matching record is updated within the caller's session, and nothing is saved
            // here.
            foreach (ISAPIStatePayrollTax statePayrollTax in this.StatePayrollTaxRepository.GetStatePayrollTaxByDeduction(ds, pcRef))
            {
                statePayrollTax.TaxablePayrollCategories.Remove(pcRef);
                this.UpdateItem(ds, statePayrollTax, false);
            }
        }

        /// <summary>
        /// Removes the taxable superannuation payroll category. Since it can be save while this payroll category is removed, this function will loop over the affcted records and address it
        /// </summary>
        public void RemoveTaxableSuperannuationPayrollCategory(IDataSession ds, int superPayrollCategoryId)
        {
            // The reference is built the same way as in the wages and deduction methods. The id
            // alone does not say which of the three superannuation kinds the category is, so the
            // reference is tried as each kind; ids are unique over all kinds, so one kind matches.
            var pcRef = this.GetNewStatePayrollTaxPayrollCategoryRef();
            pcRef.PayrollCategoryId = superPayrollCategoryId;

            // Each record that lists the superannuation category has it removed and is updated in
            // the caller's session.
            foreach (var superType in new[] { StatePayrollTaxPayrollCategoryType.SuperannuationDeductionBeforeTax, StatePayrollTaxPayrollCategoryType.SuperannuationDeductionAfterTax, StatePayrollTaxPayrollCategoryType.SuperannuationExpense })
            {
                pcRef.PayrollCategoryTypeEnum = superType;
                foreach (ISAPIStatePayrollTax statePayrollTax in this.StatePayrollTaxRepository.GetStatePayrollTaxBySuperannuation(ds, pcRef))
                {
                    statePayrollTax.TaxablePayrollCategories.Remove(pcRef);
                    this.UpdateItem(ds, statePayrollTax, false);
                }
            }
        }

        /// <summary>
        /// The categories a state payroll tax record may list as taxable; the set is decided by the
        /// repository.
        /// </summary>
        public IEnumerable<VALNEVIK.Huxley.API.ValueObjects.IStatePayrollTaxPayrollCategorySummary> GetAllAllowableTaxablePayrollCategories()
        {
            using (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow = this.CompanyFile.GetNewUnitOfWork(true))
            {
                // Returned inside a read-only unit of work that is disposed on return, so a lazily
                // evaluated sequence would be read after disposal.
                return this.StatePayrollTaxRepository.GetAllAllowableTaxablePayrollCategories(uow);
            }
        }

        public override IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IBusinessRuleDescriptor> GetValidationRules(global::System.Type t)
        {
            // Rules come from the shared validation service, read from the given type's interface,
            // rather than from the base service.
            return CompanyFile.Application.CreateService<IValidationService>(CompanyFile).GetInterfaceValidationRules(t);
        }
    }
}
