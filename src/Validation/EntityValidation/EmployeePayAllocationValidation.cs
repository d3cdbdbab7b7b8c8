/*
 * Validates employee pay allocations. One rule requires BankingDetails to be present, and three
 * others each require a specific banking field to be non-empty. The field rules pass when
 * BankingDetails is null, which leaves that case to ValidateBankingDetailsExist. All three field
 * rules share one validation code and name the failing field in args.Result.PropertyName.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation {
	public static class EmployeePayAllocationValidation {
		public static bool ValidateBankingDetailsExist(object businessObject, BusinessRuleArgs args) {
			var allocation = (IEmployeePayAllocation)businessObject;

			if (allocation.BankingDetails == null) {
				args.Result.Code = ValidationCodes.EmployeePayAllocationBankingInformationMustBeSet;
				return false;
			}

			return true;
		}

		public static bool BankingInformationRequiredBankNumber(object businessObject, BusinessRuleArgs args) {
			var employeePayAllocation = (IEmployeePayAllocation)businessObject;

			// Null details pass here so that only ValidateBankingDetailsExist reports their
			// absence.
			if (employeePayAllocation.BankingDetails == null) {
				return true;
			}

			// IsNullOrEmpty accepts a whitespace-only value such as " " as present.
			if (string.IsNullOrEmpty(employeePayAllocation.BankingDetails.BankNumber)) {
				args.Result.Code = ValidationCodes.EmployeePayAllocationBankingInformationRequiredFieldCannotBeEmpty;
				// PropertyName is what tells callers which field failed, because the three field
				// rules share the same code.
				args.Result.PropertyName = "BankNumber";
				return false;
			}

			return true;
		}

		public static bool BankingInformationRequiredAbaAccountNumber(object businessObject, BusinessRuleArgs args) {
			var employeePayAllocation = (IEmployeePayAllocation)businessObject;

			if (employeePayAllocation.BankingDetails == null) {
				return true;
			}

			if (string.IsNullOrEmpty(employeePayAllocation.BankingDetails.ABAAccountNumber)) {
				args.Result.Code = ValidationCodes.EmployeePayAllocationBankingInformationRequiredFieldCannotBeEmpty;
				args.Result.PropertyName = "ABAAccountNumber";
				return false;
			}

			return true;
		}

		public static bool BankingInformationRequiredAccountName(object businessObject, BusinessRuleArgs args) {
			var employeePayAllocation = (IEmployeePayAllocation)businessObject;

			if (employeePayAllocation.BankingDetails == null) {
				return true;
			}

			if (string.IsNullOrEmpty(employeePayAllocation.BankingDetails.AccountName)) {
				args.Result.Code = ValidationCodes.EmployeePayAllocationBankingInformationRequiredFieldCannotBeEmpty;
				args.Result.PropertyName = "AccountName";
				return false;
			}

			return true;
		}
	}
}
