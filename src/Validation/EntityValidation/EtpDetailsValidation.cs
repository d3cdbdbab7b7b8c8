/*
 * Two rules for ETP details, both reading payroll settings through the payroll settings service
 * created from the company file. ValidatePaymentDate requires a set payment date to lie within the
 * payroll year of CurrentYear. ValidateEtpCode requires an EtpCode whenever CurrentYear is after
 * 2012. Both rules pass when the details object itself is null.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.API.Services.PayrollAU;


namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class EtpDetailsValidation
	{
		public static bool ValidatePaymentDate(object businessObject, BusinessRuleArgs args)
		{
			var etpDetails = (IEtpDetails)businessObject;
			// DateTime.MinValue is treated as "no date", so a default payment date skips the
			// settings lookup and passes.
			if (etpDetails != null && etpDetails.PaymentDate > DateTime.MinValue)
			{
				var payrollSettings = ((ISAPIPayrollSettingsService)args.CompanyFile.Application.CreateService<IPayrollSettingsService>(args.CompanyFile)).GetPayrollSettings(args.DataSession);
				// Only the .Date parts are compared, so the time of day is ignored and both
				// boundary days count as inside the payroll year.
				if (etpDetails.PaymentDate.Date < DateUtility.PayrollYearStartDate(payrollSettings.CurrentYear).Date || etpDetails.PaymentDate.Date > DateUtility.PayrollYearEndDate(payrollSettings.CurrentYear).Date)
				{
					args.Result.Code = ValidationCodes.EtpPaymentDateMustFallInsidePayrolBoundaries;
					return false;
				}
			}

			return true;
		}

		public static bool ValidateEtpCode(object businessObject, BusinessRuleArgs args)
		{
			var etpDetails = (IEtpDetails)businessObject;
			if (etpDetails != null)
			{
				if (!etpDetails.EtpCode.HasValue)
				{
					// Settings are read only when the code is missing; a CurrentYear of 2012
					// passes without a code, while 2013 fails.
					if (((ISAPIPayrollSettingsService)args.CompanyFile.Application.CreateService<IPayrollSettingsService>(args.CompanyFile)).GetPayrollSettings(args.DataSession).CurrentYear > 2012)
					{
						args.Result.Code = ValidationCodes.EtpCodeMustBeSetForEtpPaymentsAfterFinancialYear2012;
						return false;
					}
				}
			}

			return true;
		}
	}
}
