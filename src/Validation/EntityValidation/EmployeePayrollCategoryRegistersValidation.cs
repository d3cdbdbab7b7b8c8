/*
 * Validation rules for an employee's payroll category register: the referenced payroll details
 * record and the referenced payroll category must both exist in the company file. The category is
 * looked up among records of its own kind, picked by finding the entity's PayrollCategoryType in a
 * static map of existence checks. Each check delegates to EntityValidation.EntityIdExists with the
 * matching entity interface. A failed check sets a code on args.Result and returns false.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	using System;
	using System.Collections.Generic;
	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities.PayrollAU;
	using VALNEVIK.Huxley.BusinessLayer.Core;
	using VALNEVIK.Huxley.Services.API.Entities;
	using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
	using VALNEVIK.Huxley.ServiceModel.Validation;
	using VALNEVIK.Huxley.ValidationFramework;
	using VALNEVIK.Huxley.Utilities.Collections;
	
	public static class EmployeePayrollCategoryRegistersValidation
	{
		/// <summary>
		/// Validates that the employee payroll details id exists.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="args">The args.</param>
		/// <returns>A boolean representing success or failure.</returns>
		[EntityValidationMethod(EntityValidationTypes.General)]
		public static Boolean EmployeePayrollDetailsIdExists(Object entity, BusinessRuleArgs args)
		{
			IEmployeePayrollCategoryRegisters typedEntity = (IEmployeePayrollCategoryRegisters) entity;

			// The data session is cast to IUnitOfWork so the lookup runs within the caller's unit
			// of work.
			var exists = EntityValidation.EntityIdExists<ISAPIEmployeePayrollDetails>(
				args.CompanyFile,
				(IUnitOfWork) args.DataSession,
				typedEntity.EmployeePayrollDetailsId);

			if (!exists)
			{
				args.Result.Code = ValidationCodes.EmployeePayrollCategoryRegisterUnknownEmployeePayrollDetailsId;
				return false;
			}

			return true;
		}

		[EntityValidationMethod(EntityValidationTypes.General)]
		public static Boolean EmployeePayrollCategoryIdExists(Object entity, BusinessRuleArgs args)
		{
			var employeePayrollCategoryRegisters = (IEmployeePayrollCategoryRegisters) entity;
			// Picks the existence check for this register's category kind. For example, a Tax
			// register searches only ISAPITaxPayrollCategory records, so an id that belongs to a
			// wages category fails here.
			var idExists = CategoryExistsMap[employeePayrollCategoryRegisters.PayrollCategoryType];

			// A null delegate means the type has no existence check, and the rule then throws
			// rather than returning a result.
			if (idExists != null)
			{
				var exists = idExists(
					args.CompanyFile,
					(IUnitOfWork) args.DataSession,
					employeePayrollCategoryRegisters.PayrollCategoryId);
	
				if (!exists)
				{
					args.Result.Code = ValidationCodes.EmployeePayrollCategoryRegisterUnknownEmployeePayrollCategoryId;
					return false;
				}
				
				return true;
			}
			else
			{
				throw new Exception("All types not implemented");
			}
		}

		/// <summary>
		/// Maps each payroll category type to a delegate taking the company file, unit of work and
		/// id, which checks that id among that kind's records. It is built once as a static
		/// readonly field. A new category type needs an entry here before
		/// EmployeePayrollCategoryIdExists can check it.
		/// </summary>
		private static readonly ImmutableDictionary<PayrollCategoryType, Func<ICompanyFile, IUnitOfWork, Int32, Boolean>> CategoryExistsMap =
			new ImmutableDictionary<PayrollCategoryType, Func<ICompanyFile, IUnitOfWork, Int32, Boolean>>
			(
			new Dictionary<PayrollCategoryType, Func<ICompanyFile, IUnitOfWork, Int32, Boolean>>
			{
				{PayrollCategoryType.Wages, (companyFile, uow, id) => EntityValidation.EntityIdExists<ISAPIWagesPayrollCategory>(companyFile, uow, id)},
				{PayrollCategoryType.Deduction, (companyFile, uow, id) => EntityValidation.EntityIdExists<ISAPIDeductionPayrollCategory>(companyFile, uow, id)},
				{PayrollCategoryType.Entitlement, (companyFile, uow, id) => EntityValidation.EntityIdExists<ISAPIEntitlementPayrollCategory>(companyFile, uow, id)},
				{PayrollCategoryType.Expense, (companyFile, uow, id) => EntityValidation.EntityIdExists<ISAPIExpensePayrollCategory>(companyFile, uow, id)},
				{PayrollCategoryType.HourlyGroup, (companyFile, uow, id) => EntityValidation.EntityIdExists<ISAPIHourlyGroupPayrollCategory>(companyFile, uow, id)},
				{PayrollCategoryType.SuperannuationAfterTaxDeduction, (companyFile, uow, id) => EntityValidation.EntityIdExists<ISAPISuperannuationDeductionAfterTaxPayrollCategory>(companyFile, uow, id)},
				{PayrollCategoryType.SuperannuationBeforeTaxDeduction, (companyFile, uow, id) => EntityValidation.EntityIdExists<ISAPISuperannuationDeductionBeforeTaxPayrollCategory>(companyFile, uow, id)},
				{PayrollCategoryType.SuperannuationExpense, (companyFile, uow, id) => EntityValidation.EntityIdExists<ISAPISuperannuationExpensePayrollCategory>(companyFile, uow, id)},
				{PayrollCategoryType.Tax, (companyFile, uow, id) => EntityValidation.EntityIdExists<ISAPITaxPayrollCategory>(companyFile, uow, id)},
				{PayrollCategoryType.WagesGroup, (companyFile, uow, id) => EntityValidation.EntityIdExists<ISAPIWagesGroupPayrollCategory>(companyFile, uow, id)}
			}
			);
	}
}
