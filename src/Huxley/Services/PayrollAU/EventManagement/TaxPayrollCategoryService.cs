/*
 * Supplies tax payroll categories for the Australian payroll profile. New items get a liability
 * account chosen by name, and the default account linked for PAYG withholding payable is the
 * fallback. Updates warn when a payment template references the category, every delete call
 * throws, and account-reference checks go to the tax repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.ValidationFramework;

namespace Huxley.Services.PayrollAU.EventManagement
{
	[RegisterProfiledType(typeof(ITaxPayrollCategoryService), ProductCode.GlobalPayroll, ComplianceRegion.Australia)]
	[EndpointContract(typeof(IIntTaxPayrollCategoryService))]
	public class TaxPayrollCategoryService : PayrollCategoryService<ITaxPayrollCategory, ISAPITaxPayrollCategory>, ISAPITaxPayrollCategoryService
	{
		public TaxPayrollCategoryService(ICompanyFile cf) : base(cf) { }

		/// <summary>
		/// Starts from the default account linked for PaygWithholdlingPayableAccount. Its AccountId
		/// may be null and is replaced only if a liability account with a matching name exists.
		/// </summary>
		public override ITaxPayrollCategory GetNewItem()
		{
			var item = base.GetNewItem();

			int? linkedAccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.PaygWithholdlingPayableAccount).AccountId;
			item.AccountId = GetPaygWithholdingPayableAccountId(linkedAccountId);

			return item;
		}

		/// <summary>
		/// Searches only OtherCurrentLiability and OtherLiability accounts, first for the name with
		/// singular "Withholding" and then for the plural "Withholdings". Matching uses string
		/// equality, so case must agree exactly, and the first match wins. Example: if neither name
		/// exists, the linked id passed in is returned unchanged, null included.
		/// </summary>
		private int? GetPaygWithholdingPayableAccountId(int? linkedAccountId)
		{
			int? payeePayableAccountId = linkedAccountId;
			IAccountService accountService = CompanyFile.Application.CreateService<IAccountService>(CompanyFile);
			List<SubAccountType> subAccountFilter = new List<SubAccountType>() { SubAccountType.OtherCurrentLiability, SubAccountType.OtherLiability };
			IEnumerable<IAccount> allAccounts = accountService.GetAccountsBySubAccountTypes(subAccountFilter);

			IAccount payeePayableAccount = allAccounts.FirstOrDefault(a => a.AccountName == "PAYG Withholding Payable");
			if (payeePayableAccount != null)
			{
				payeePayableAccountId = payeePayableAccount.Id;
			}
			else
			{
				payeePayableAccount = allAccounts.FirstOrDefault(a => a.AccountName == "PAYG Withholdings Payable");
				if (payeePayableAccount != null)
				{
					payeePayableAccountId = payeePayableAccount.Id;
				}
			}

			return payeePayableAccountId;
		}

		/// <summary>
		/// Adds a warning whenever any payment template references the category, whatever fields
		/// changed.
		/// </summary>
		protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, ITaxPayrollCategory entity)
		{
			var results = new List<IValidationResult>();

			if (IsReferenceByPaymentTemplate(ds, entity))
				results.Add(new ValidationResult { BusinessObject = entity, Code = ValidationCodes.PayrollCategoryIsReferencedByPaymentTemplate, Severity = Severity.Warning });		
			
			return results;
		}

		private bool IsReferenceByPaymentTemplate(IDataSession ds, ITaxPayrollCategory itemToDelete)
		{
			return ((ISAPIEmployeePaymentTemplateService)CompanyFile.Application.CreateService<IEmployeePaymentTemplateService>(CompanyFile))
							.HasReferenceToTaxPayrollCategory(ds, itemToDelete.Id);
		}

		/// <summary>
		/// Every call throws, so this service never deletes a tax category and never reaches delete
		/// validation.
		/// </summary>
		public override bool DeleteItem(IDataSession ds, ITaxPayrollCategory item, out IEnumerable<IValidationResult> result)
		{
			throw new NotImplementedException("Tax payroll categories cannot be deleted.");
		}

		/// <summary>
		/// Casts the inherited repository to ITaxPayrollCategoryRepository and asks it, in the
		/// caller's session, whether the account is used.
		/// </summary>
		public bool IsAccountReferenced(IDataSession session, int accountId)
		{
			var repo = (ITaxPayrollCategoryRepository)Repository;
			return repo.IsAccountReferenced(session, accountId);
		}
	}
}
