/*
 * Business rules for an employee payment event. Each public method casts the untyped object to
 * IEmployeePaymentEvent and reads what it needs from BusinessRuleArgs. On failure it sets
 * args.Result.Code and returns false; otherwise it returns true. The rules share no state and
 * depend on no call order. Lookups go through the company file's repository factory or payroll
 * settings service, passing args.DataSession as the unit of work. Several rules pass at once for
 * company files outside the AU compliance region.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentEventValidation
    {
        public static bool ValidatePayPeriodEndAfterStart(object businessObject, BusinessRuleArgs args)
        {
            var transferEvent = (IEmployeePaymentEvent) businessObject;
            // Only calendar dates are compared, so the time of day is ignored. If either date is
            // missing, the rule passes. For example, a start of 10:00 and an end of 08:00 on the
            // same day passes.
            if (transferEvent.PayPeriodStart.HasValue)
            {
                // Equal dates pass; only an end date strictly earlier than the start date fails.
                if (transferEvent.PayPeriodEnd != null && transferEvent.PayPeriodEnd.Value.Date.CompareTo(transferEvent.PayPeriodStart.Value.Date) < 0)
                {
                    args.Result.Code = ValidationCodes.PayrollPayPeriodEndDateNotBeforeStartDate;
                    return false;
                }                
            }

            return true;
        }

        public static bool LinesHaveUniquePayrollCategoryId(object businessObject, BusinessRuleArgs args)
        {
            var paymentEvent = (IEmployeePaymentEvent)businessObject;
            // Ordinary lines are grouped by PayrollCategoryId and tax lines by
            // TaxPayrollCategoryId, each group checked on its own key. If the first check fails,
            // the second is skipped, and both report the same code.
            if (!ComparePayrollCategoryLineCount<IEmployeePaymentEventLine>(paymentEvent, l => l.PayrollCategoryId) ||
                !ComparePayrollCategoryLineCount<IEmployeePaymentEventTaxLine>(paymentEvent, l => l.TaxPayrollCategoryId))
            {
                args.Result.Code = ValidationCodes.EmployeePaymentEventLinesUnique;
                return false;
            }

            return true;
        }

        private static bool ComparePayrollCategoryLineCount<T>(IEmployeePaymentEvent paymentEvent, Func<T, int> payrollCategoryIdGrouping)
        {
            // A duplicate is found when the line count exceeds the number of distinct keys. For
            // ids 5, 5 and 7 the counts are 3 against 2, so the check fails. A type with no lines
            // gives 0 against 0 and passes.
            var linesCount = paymentEvent.Lines.OfType<T>().Count();
            var uniqueLinesCount = paymentEvent.Lines.OfType<T>().GroupBy(payrollCategoryIdGrouping).Count();
            if (linesCount != uniqueLinesCount)
            {
                return false;
            }
            return true;
        }

        public static bool HourlyWagesLinesWithLinkedEntitlementsHaveEntitlementsAssigned(object businessObject, BusinessRuleArgs args)
        {
            var transferEvent = (IEmployeePaymentEvent) businessObject;
            var dataSession = (IUnitOfWork) args.DataSession;            
            var repo = (IEntitlementPayrollCategoryRepository)((ISAPICompanyFile)args.CompanyFile).RepositoryFactory.GetRepository<ISAPIEntitlementPayrollCategory>();
            
            // Only lines that have hours and no entitlement category are checked. A line fails if
            // its wages category is linked to any of the employee's entitlements. The cast of
            // CardId assumes it is set, because casting an empty nullable to int throws.
            foreach (var line in transferEvent.Lines.OfType<IEmployeePaymentEventHourlyWagesLine>().Where(l => l.Hours != 0 && !l.EntitlementPayrollCategoryId.HasValue))
            {
                var entitlements = repo.GetEmployeeEntitlementIdsWithLinkedWagesPayrollCategory(dataSession, (int) transferEvent.CardId, line.HourlyWagesPayrollCategoryId);
                if (entitlements.Any())
                {
                    args.Result.Code = ValidationCodes.PayrollPaymentHourlyWagesLinkedToEntitlementPayrollCategories;
                    return false;
                }
            }

            return true;
        } 

        public static bool EmployeeIdExists(object entity, BusinessRuleArgs args)
        {
            var ev = (IEmployeePaymentEvent)entity;

            // CardId is optional outside AU
            if (args.CompanyFile.ProductProfile.ComplianceRegion != ComplianceRegion.AU && !ev.CardId.HasValue)
            {
                return true;
            }

            var repo = (ICardRepository) ((ISAPICompanyFile) args.CompanyFile).RepositoryFactory.GetRepository<ISAPICard>();

            // Whenever a card id is present, in any region, it must name an existing card of
            // Employee type.
            if (!ev.CardId.HasValue || !repo.CardIsType((IUnitOfWork) args.DataSession, ev.CardId.Value, CardType.Employee))
            {
                args.Result.Code = ValidationCodes.PayrollEmployeeCardNotFound;
                return false;
            }

            return true;
        }
        public static bool ValidateElectronicPaymentMethodHasPaymentAllocations(object businessObject, BusinessRuleArgs args)
        {
            // No need for validating NZ for now.
            if(args.CompanyFile.ProductProfile.ComplianceRegion != ComplianceRegion.AU)
                return true;
                
            var transferEvent = (IEmployeePaymentEvent) businessObject;
            // Only the electronic payment method needs allocations; other methods pass with none.
            if(transferEvent.PaymentMethod == PaymentMethodEmployee.ElectronicPayment && transferEvent.EmployeePaymentEventAllocations.Count < 1)
            {
                args.Result.Code = ValidationCodes.EmployeePaymentEventAllocationsRequiredForElectronicPaymentMethod;
                return false;
            }

            return true;
        }

        public static bool ValidateTotalPercentage(object businessObject, BusinessRuleArgs args)
        {
            var transferEvent = (IEmployeePaymentEvent) businessObject;
            decimal total = 0;
            // Allocations are read as key/value pairs, and only the Value is used.
            foreach (var kvp in transferEvent.EmployeePaymentEventAllocations)
            {
                var line = kvp.Value;
                // Only percentage allocations are added up; amount allocations are left out, and
                // negative percentages lower the total.
                if (line.AllocationType == AllocationType.Percentage)
                    total = total + line.AllocationAmount;
            }

            // Exactly 100 passes. For example, 60 plus 50 gives 110, which fails.
            if(total > 100)
            {
                args.Result.Code = ValidationCodes.EmployeePaymentEventAllocationPercentageSumNegativeMaximum;
                return false;
            }

            return true;
        }

        // Only works for Aus at the moment
        public static bool ValidateCurrentPayrollYear(object businessObject, BusinessRuleArgs args)
        {
            if (args.CompanyFile.ProductProfile.ComplianceRegion != ComplianceRegion.AU)
                return true;

            var transferEvent = (IEmployeePaymentEvent)businessObject;
            // The current payroll year comes from the stored payroll settings, read through the
            // same data session.
            int currentYear = ((ISAPIPayrollSettingsService)args.CompanyFile
                .Application
                .CreateService<IPayrollSettingsService>(args.CompanyFile))
                .GetPayrollSettings(args.DataSession)
                .CurrentYear;
            DateTime startDate = currentYear.PayrollPreviousYearStartDate();
            DateTime endDate = currentYear.PayrollYearEndDate();

            // Check to see if the day given is in the correct range
            // The start date is the previous year, so that it is possible to raise a payment against the previous year.

            if (transferEvent.DateOccurred.Date.CompareTo(startDate.Date) >= 0 && transferEvent.DateOccurred.Date.CompareTo(endDate.Date) <= 0)
                return true;

            args.Result.Code = ValidationCodes.PayrollYearRangeError;
            return false;
        }

        public static bool ValidateMinimumAllocationAmount(object businessObject, BusinessRuleArgs args)
        {
            var transferEvent = (IEmployeePaymentEvent)businessObject;

            // For a normal payment, any negative allocation fails, whatever its type.
            if (transferEvent.IsReversal == false)
            {
                bool lessThanZeroExist = transferEvent.EmployeePaymentEventAllocations
                    .Select(kvp => (EmployeePaymentEventAllocation)kvp.Value)
                    .Any(allocation => allocation.AllocationAmount < 0);

                if (lessThanZeroExist)
                {
                    args.Result.Code = ValidationCodes.EmployeePaymentEventAllocationCreditLessThanZero;
                    return false;
                }
            }
            else
            {
                // For a reversal, a negative percentage fails. An amount allocation must be zero
                // or negative, so a positive amount fails in the next check. The percentage check
                // runs first, so its code wins when both apply.
                bool percentagePositive = transferEvent.EmployeePaymentEventAllocations
                    .Select(kvp => (EmployeePaymentEventAllocation)kvp.Value)
                    .Any(allocation => allocation.AllocationType == AllocationType.Percentage && allocation.AllocationAmount < 0);

                if (percentagePositive)
                {
                    args.Result.Code = ValidationCodes.EmployeePaymentEventAllocationPercentageDebitValueMoreThanZero;
                    return false;
                }

                bool planCreditPositive = transferEvent.EmployeePaymentEventAllocations
                    .Select(kvp => (EmployeePaymentEventAllocation)kvp.Value)
                    .Any(allocation => allocation.AllocationType == AllocationType.Amount && allocation.AllocationAmount > 0);

                if (planCreditPositive)
                {
                    args.Result.Code = ValidationCodes.EmployeePaymentEventAllocationCreditValueLessThanZero;
                    return false;
                }
            }

            return true;
        }
    }
}
