/*
 * Creates and validates superannuation payroll categories for a company file, with storage handled
 * by the inherited Repository cast to TRepository. New items take their calculation basis and
 * limit references from the company's default gross wages payroll category, which is read from
 * payroll settings. Update validation rejects a change of calculation basis to or from
 * OrdinaryTimeEarnings while employee standard pay references the category. Delete validation
 * checks pay history, payment events, standard pay and other expense and deduction categories in
 * turn, and reports the first match as a warning. Each reference check creates the relevant
 * service through the company file's application, casts it to its SAPI interface and queries it in
 * the caller's data session.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.ValidationFramework;

namespace Huxley.Services.PayrollAU.EventManagement
{
	public class SuperannuationPayrollCategoryService<TRepository, T, TSapi> : PayrollCategoryService<T, TSapi>
		where TRepository : ISuperannuationPayrollCategoryRepository<TSapi>
		where T : class, IAggregateRoot, ISuperannuationPayrollCategory
		where TSapi : class, T, ICloneable<TSapi>, ISAPISuperannuationPayrollCategory
	{
		public SuperannuationPayrollCategoryService(ICompanyFile cf) : base(cf) { }

		/// <summary>
		/// Builds a new item whose calculation basis is a payroll category. Its calculation-basis
		/// ref and its limit ref both point at the given category id. Each ref is a separate object
		/// obtained from the repository.
		/// </summary>
		public virtual T GetNewItem(int grossWagesPayrollCategoryId)
		{
			T item = base.GetNewItem();
			item.CalculationBasis = SuperannuationCalculationBasis.PayrollCategory;

			ISuperannuationCalculationBasisPayrollCategoryRef calculationbasis = GetNewSuperannuationCalculationBasisPayrollCategoryRef();
			calculationbasis.PayrollCategoryTypeEnum = SuperCalculationBasisPayrollCategoryType.PayrollCategory;
			calculationbasis.PayrollCategoryId = grossWagesPayrollCategoryId;

			ISuperannuationLimitPayrollCategoryRef limit = GetNewSuperannuationLimitPayrollCategoryRef();
			limit.PayrollCategoryTypeEnum = SuperLimitPayrollCategoryType.PayrollCategory;
			limit.PayrollCategoryId = grossWagesPayrollCategoryId;

			item.CalculationBasisPayrollCategory = calculationbasis;
			item.LimitPayrollCategory = limit;

			return item;
		}
	 
		/// <summary>
		/// Reads DefaultGrossWagesPayrollCategoryId from payroll settings on every call and hands
		/// it to the overload above, so the base GetNewItem is reached through that overload.
		/// </summary>
		public override T GetNewItem()
		{
			var payrollSettingsService = CompanyFile.Application.CreateService<IPayrollSettingsService>(CompanyFile);
			var payrollSettings = payrollSettingsService.GetPayrollSettings();
			var grossWagesPayrollCategoryId = payrollSettings.DefaultGrossWagesPayrollCategoryId;

			return GetNewItem(grossWagesPayrollCategoryId);
		}

		/// <summary>
		/// An error is added only when the category is referenced by standard pay and its basis
		/// change crosses OrdinaryTimeEarnings; the reference query runs first and the basis check
		/// is skipped when it is false. The code depends on the new basis: a move to
		/// OrdinaryTimeEarnings reports the WithholdingPayment code, and a move away from it
		/// reports the PayrollCategory code. Any other update returns an empty list.
		/// </summary>
		protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, T item)
		{
			var results = new List<IValidationResult>();

			if (IsReferencedByStandardPay(ds, item) && CalculateBasisChangeAffectStandardPay(item))
			{
				if (item.CalculationBasis == SuperannuationCalculationBasis.OrdinaryTimeEarnings)
					results.Add(new ValidationResult { BusinessObject = item, Code = ValidationCodes.StandardPayMustHaveSuperCalculationBasisOfWithholdingPayment, Severity = Severity.Error });
				else
					results.Add(new ValidationResult { BusinessObject = item, Code = ValidationCodes.StandardPayMustHaveSuperCalculationBasisOfPayrollCategory, Severity = Severity.Error });
			}

			return results;
		}

		/// <summary>
		/// Compares the current basis with OriginalCalculationBasis through the TSapi view of the
		/// item. Example: PayrollCategory to OrdinaryTimeEarnings gives true, PayrollCategory to
		/// another basis that is not OrdinaryTimeEarnings gives false, and an unchanged basis gives
		/// false.
		/// </summary>
		private bool CalculateBasisChangeAffectStandardPay(T item)
		{
			bool result = false;

			//check new superannuation basis and original, a move from/to OrdinaryTimeEarnings affects standard pay.
			var sn = item as TSapi;
			if (sn.CalculationBasis != sn.OriginalCalculationBasis )
			{
				if (sn.CalculationBasis == SuperannuationCalculationBasis.OrdinaryTimeEarnings || sn.OriginalCalculationBasis == SuperannuationCalculationBasis.OrdinaryTimeEarnings)
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// The checks run in priority order and add at most one warning: pay history or payment
		/// events first, then standard pay, then employer expense or superannuation categories. The
		/// else-if chain and the short-circuiting of || skip every later query once one check
		/// matches.
		/// </summary>
		protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, T itemToDelete)
		{
			List<IValidationResult> results = new List<IValidationResult>();

			// item is null or item is new - skip validation
			if (itemToDelete == null || (itemToDelete).IsNew)
				return results;

			if (IsReferenceByPayHistory(ds, itemToDelete) || IsReferencedByEmployeePaymentEvent(ds, itemToDelete))
				results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.PayrollCategoryIsReferencedByPayHistory, Severity = Severity.Warning });
			else if (IsReferencedByStandardPay(ds,itemToDelete))
				results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.PayrollCategoryIsReferencedByStandardPay, Severity = Severity.Warning });
			else if (IsReferencedByEmployerExpense(ds, itemToDelete) || IsReferencedBySuperannuation(ds, itemToDelete))
				results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.PayrollCategoryIsReferencedByEmployerExpense, Severity = Severity.Warning });

			return results;
		}

		private bool IsReferenceByPayHistory(IDataSession ds, T itemToDelete)
		{
			return (CompanyFile.Application.CreateService<IEmployeePayrollCategoryRegistersService>(CompanyFile) as ISAPIEmployeePayrollCategoryRegistersService)
							.HasReferenceToPayrollCategory(ds, itemToDelete.Id);
		}

		/// <summary>
		/// Queries the before-tax deduction, after-tax deduction and superannuation expense
		/// services in that order and stops at the first that reports a reference.
		/// </summary>
		private bool IsReferencedBySuperannuation(IDataSession ds, T item)
		{
			var hasReference = (CompanyFile.Application.CreateService<ISuperannuationDeductionBeforeTaxPayrollCategoryService>(CompanyFile) as ISAPISuperannuationDeductionBeforeTaxPayrollCategoryService)
											.HasReferenceToSuperannuationPayrollCategory(ds, item.Id);
			if (!hasReference)
				hasReference = (CompanyFile.Application.CreateService<ISuperannuationDeductionAfterTaxPayrollCategoryService>(CompanyFile) as ISAPISuperannuationDeductionAfterTaxPayrollCategoryService)
											.HasReferenceToSuperannuationPayrollCategory(ds, item.Id);
			if (!hasReference)
				hasReference = (CompanyFile.Application.CreateService<ISuperannuationExpensePayrollCategoryService>(CompanyFile) as ISAPISuperannuationExpensePayrollCategoryService)
											.HasReferenceToSuperannuationPayrollCategory(ds, item.Id);
			return hasReference;
		}

		private bool IsReferencedByEmployerExpense(IDataSession ds, T item)
		{
			return (CompanyFile.Application.CreateService<IExpensePayrollCategoryService>(CompanyFile) as ISAPIExpensePayrollCategoryService)
										.HasReferenceToSuperannuationPayrollCategory(ds, item.Id);
		}

		/// <summary>
		/// Protected, unlike the other reference checks, and called by both update and delete
		/// validation.
		/// </summary>
		protected bool IsReferencedByStandardPay(IDataSession ds, T item)
		{
			return (CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile) as ISAPIEmployeePayrollDetailsService)
							.HasReferenceToSuperannuationPayrollCategory(ds, item.Id);
		}

		private bool IsReferencedByEmployeePaymentEvent(IDataSession ds, T itemToDelete)
		{
			return (CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile) as ISAPIEmployeePaymentEventService)
						.HasReferenceToSuperannuationPayrollCategory(ds, itemToDelete.Id);
		}

		/// <summary>
		/// These factories forward to the repository. The cast to TRepository throws if the
		/// inherited Repository is not of that type.
		/// </summary>
		public ISuperannuationCalculationBasisPayrollCategoryRef GetNewSuperannuationCalculationBasisPayrollCategoryRef()
		{
			return ((TRepository)Repository).GetNewSuperannuationCalculationBasisPayrollCategoryRef();
		}

		public ISuperannuationLimitPayrollCategoryRef GetNewSuperannuationLimitPayrollCategoryRef()
		{
			return ((TRepository)Repository).GetNewSuperannuationLimitPayrollCategoryRef();
		}

		public ISuperannuationExemptPayrollCategoryRef GetNewSuperannuationExemptPayrollCategoryRef()
		{
			return ((TRepository)Repository).GetNewSuperannuationExemptPayrollCategoryRef();
		}

		/// <summary>
		/// Opens its own unit of work, with true, for this query and disposes it when the method
		/// returns.
		/// </summary>
		public IEnumerable<ISuperannuationExemptPayrollCategorySummary> GetAllAllowableExemptions()
		{
			using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork(true))
			{
				return ((TRepository)Repository).GetAllAllowableExemptions(ds);
			}
		}

		/// <summary>
		/// Builds a ref of type WagesExpense for the given wage category and uses it both to find
		/// the affected superannuation categories and as the value passed to Remove on each one's
		/// ExemptPayrollCategories. Each item is then saved through UpdateItemWithNoValidation in
		/// the caller's session.
		/// </summary>
		public void RemoveSuperExpenseWagesExemption(IDataSession ds, int wagePayrollCategoryId)
		{
			ISuperannuationExemptPayrollCategoryRef entity = GetNewSuperannuationExemptPayrollCategoryRef();
			entity.PayrollCategoryTypeEnum = SuperExemptPayrollCategoryType.WagesExpense;
			entity.PayrollCategoryId = wagePayrollCategoryId;

			var sapirepo = (TRepository)Repository;
			var result = sapirepo.GetSuperByExemptionWages(ds, entity);
			foreach (TSapi item in result)
			{
				item.ExemptPayrollCategories.Remove(entity);
				UpdateItemWithNoValidation(ds, item);
			}
		}
	}
}
