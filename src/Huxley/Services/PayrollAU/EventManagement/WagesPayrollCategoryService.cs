/*
 * Maintains wage payroll categories for Australian payroll and keeps other records consistent with
 * them. Before a delete it strips the category's id from entitlement, tax, expense and
 * superannuation categories, and after an insert or during an update it adds or removes the super
 * guarantee exemption. An update compares the stored version with the incoming one and then
 * converts or recalculates the employee standard pay lines that use the category. Validation
 * blocks deleting system or referenced categories and blocks some updates, including STP phase 2
 * locks on ETP categories and on two final-pay categories identified by description. Lookup
 * methods delegate to the repository or to payroll settings, each inside its own unit of work.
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
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Stp;
using IIntEmployeePayrollDetailsService = VALNEVIK.Huxley.API.Services.PayrollAU.IIntEmployeePayrollDetailsService;
using IWagesPayrollCategory = VALNEVIK.Huxley.API.Entities.PayrollAU.IWagesPayrollCategory;
using IWagesPayrollCategoryService = VALNEVIK.Huxley.API.Services.PayrollAU.IWagesPayrollCategoryService;
using IIntWagesPayrollCategoryService = VALNEVIK.Huxley.API.Services.PayrollAU.IIntWagesPayrollCategoryService;

namespace Huxley.Services.PayrollAU.EventManagement
{
	[RegisterProfiledType(typeof(IWagesPayrollCategoryService), ProductCode.PayrollAuPayg)]
	[EndpointContract(typeof(IIntWagesPayrollCategoryService))]
	public class WagesPayrollCategoryService : PayrollCategoryService<IWagesPayrollCategory, ISAPIWagesPayrollCategory>, ISAPIWagesPayrollCategoryService
	{
        /// <summary>
        /// Matched exactly against the stored description in PerformUpdateValidation; under STP
        /// phase 2 a category carrying either description may not change its description, STP
        /// category or exemptions.
        /// </summary>
        private const string FinalPayUnusedAnnualLeave = "FP: Unused AL - ULT";
        private const string FinalPayAnnualLeaveLoading = "FP: AL Loading - ULT";

		public WagesPayrollCategoryService(ICompanyFile cf) : base(cf)
		{
		}

		/// <summary>
		/// Typed view of the base Repository; the cast throws InvalidCastException if the base
		/// supplies a repository of another type.
		/// </summary>
		private IWagesPayrollCategoryRepository HourlyWagesPayrollCategoryRepository
		{
			get { return (IWagesPayrollCategoryRepository) Repository; }
		}

		/// <summary>
		/// Clears every reference other categories hold to this wages id, all within the same data
		/// session as the delete, so no entitlement, tax, expense or super category is left
		/// pointing at a removed id.
		/// </summary>
		protected override void OnBeforeItemDelete(IDataSession ds, IWagesPayrollCategory itemToDelete)
		{
			base.OnBeforeItemDelete(ds, itemToDelete);

			// Services are created fresh on each call for the current company file and cast to
			// their SAPI interfaces, which expose the removal methods used below.
			var entitlementPayCatService = CompanyFile.Application.CreateService<IEntitlementPayrollCategoryService>(CompanyFile) as ISAPIEntitlementPayrollCategoryService;
			var expenseService = CompanyFile.Application.CreateService<IExpensePayrollCategoryService>(CompanyFile) as ISAPIExpensePayrollCategoryService;
			var taxService = CompanyFile.Application.CreateService<IStatePayrollTaxService>(CompanyFile) as ISAPIStatePayrollTaxService;
			var superannuationService = CompanyFile.Application.CreateService<ISuperannuationExpensePayrollCategoryService>(CompanyFile) as ISAPISuperannuationExpensePayrollCategoryService;
			var supAfterTaxService = CompanyFile.Application.CreateService<ISuperannuationDeductionAfterTaxPayrollCategoryService>(CompanyFile) as ISAPISuperannuationDeductionAfterTaxPayrollCategoryService;
			var supBeforeTaxService = CompanyFile.Application.CreateService<ISuperannuationDeductionBeforeTaxPayrollCategoryService>(CompanyFile) as ISAPISuperannuationDeductionBeforeTaxPayrollCategoryService;

			// remove entitlement exempt reference
			entitlementPayCatService.RemoveEntitlementWagesExemption(ds, itemToDelete.Id);

			// remove tax
			taxService.RemoveTaxableWagesPayrollCategory(ds, itemToDelete.Id);

			// remove expense
			expenseService.RemoveExpenseWagesExemption(ds, itemToDelete.Id);

			// remove superannuation reference
			superannuationService.RemoveSuperExpenseWagesExemption(ds, itemToDelete.Id);
			// The wages id is removed from super deduction categories (after and before tax) as
			// well as from the super expense category on the line above.
			supAfterTaxService.RemoveSuperExpenseWagesExemption(ds, itemToDelete.Id);
			supBeforeTaxService.RemoveSuperExpenseWagesExemption(ds, itemToDelete.Id);

			// remove super guarantee wages exempt reference
			superannuationService.RemoveSuperGuaranteeWagesExemption(ds, itemToDelete.Id);
		}

		/// <summary>
		/// We need to update superannuation expense category reference
		/// based on super guarantee exempt flag
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="item"></param>
		protected override void OnAfterItemInserted(IDataSession ds, IWagesPayrollCategory item)
		{
			// SyncSuperGuaranteeExclusion returns early for new items, so this hook is where a
			// newly inserted category's super guarantee exemption is created.
			base.OnAfterItemInserted(ds, item);

			if (item.IsExcludedFromSuperGuarantee)
			{
				var superannuationService =
					CompanyFile.Application.CreateService<ISuperannuationExpensePayrollCategoryService>(CompanyFile) as
						ISAPISuperannuationExpensePayrollCategoryService;


				// Null-conditional call: if the created service is not the SAPI type, no exemption
				// is added.
				superannuationService?.AddSuperGuaranteeWagesExemption(ds, item.Id);
			}
		}

        /// <summary>
        /// The original is read before the base update so it still holds the old values; comparing
        /// it with the incoming item picks one of three mutually exclusive scenarios. A salary
        /// category whose wage type is unchanged falls through all three and leaves employee lines
        /// untouched.
        /// </summary>
        protected override void UpdateItemToRepository(IUnitOfWork ds, ISAPIWagesPayrollCategory item)
        {
            // Loaded without the unit of work passed in, before any write in this method.
            var itemOriginal = GetItemById(item.Id);

            // must be called before the wages category is updated
            SyncSuperGuaranteeExclusion(ds, item, itemOriginal);

            // Saves the category itself; the employee line changes below happen afterwards in the
            // same unit of work.
            base.UpdateItemToRepository(ds, item);

            var employeePayrollDetailsService = Application.CreateService<ISAPIEmployeePayrollDetailsService>(CompanyFile);
            // Reference built from the category id and the Wages type; it is used both to find
            // employees whose standard pay uses this category and to build replacement lines.
            var basicPayrollCategoryRefVo = employeePayrollDetailsService.GetNewBasicPayrollCategoryRefVO(item.Id, PayrollCategoryType.Wages);

            // Scenario 1 - converting from salary wages to hourly wages.
            // For employees where the wages category has been used, it needs to be converted to an hourly wages detail line
            if (itemOriginal.WageType == WagePayrollCategoryType.Salary && item.WageType == WagePayrollCategoryType.Hourly)
            {
                var employeesWithWagesCategory = employeePayrollDetailsService.GetEmployeesWithWagesDetailLine(basicPayrollCategoryRefVo);

                foreach (var employeeId in employeesWithWagesCategory)
                {
                    var employee = employeePayrollDetailsService.GetEmployeePayrollDetailsByEmployee(ds, employeeId);
                    // Salary lines are matched through SalaryWagesPayrollCategoryId; only the
                    // first matching line per employee is replaced, and employees returned without
                    // a match are skipped.
                    var payrollDetailsLine = employee.StandardPay.OfType<IEmployeePayrollDetailsLine>().FirstOrDefault(s => s.SalaryWagesPayrollCategoryId == item.Id);

                    if (payrollDetailsLine != null)
                    {
                        // The new line is built from the already changed item, so it comes out as
                        // an hourly line; the JobId is copied across so the job allocation
                        // survives the conversion.
                        var newDetailsLine = employeePayrollDetailsService.GetPayrollDetailsLine(basicPayrollCategoryRefVo, employeeId, item);

                        ((IEmployeePayrollDetailsFinancialLine) newDetailsLine).JobId = payrollDetailsLine.JobId;
                        ((EmployeePayrollDetailsHourlyWagesLine) newDetailsLine).UpdatedWagesPayrollCategory = item as WagesPayrollCategory;

                        // Remove then Add, so the converted line moves to the end of the
                        // StandardPay collection before the employee is saved.
                        employee.StandardPay.Remove(payrollDetailsLine);
                        employee.StandardPay.Add(newDetailsLine);
                        employeePayrollDetailsService.UpdateItem(ds, employee, false);
                    }
                }
            }
            // Scenario 2 - converting from hourly wages to salary wages.
            // For employees where the wages category has been used, it needs to be converted to a salary wages detail line
            else if (itemOriginal.WageType == WagePayrollCategoryType.Hourly && item.WageType == WagePayrollCategoryType.Salary)
            {
                var employeesWithWagesCategory = employeePayrollDetailsService.GetEmployeesWithWagesDetailLine(basicPayrollCategoryRefVo);
                foreach (var employeeId in employeesWithWagesCategory)
                {
                    var employee = employeePayrollDetailsService.GetEmployeePayrollDetailsByEmployee(ds, employeeId);
                    // Mirror of scenario 1: hourly lines are matched through
                    // HourlyWagesPayrollCategoryId and swapped for a salary line built from the
                    // item.
                    var payrollDetailsLine = employee.StandardPay.OfType<IEmployeePayrollDetailsHourlyWagesLine>().FirstOrDefault(s => s.HourlyWagesPayrollCategoryId == item.Id);

                    if (payrollDetailsLine != null)
                    {
                        var newDetailsLine = employeePayrollDetailsService.GetPayrollDetailsLine(basicPayrollCategoryRefVo, employeeId, item);

                        ((IEmployeePayrollDetailsFinancialLine)newDetailsLine).JobId = payrollDetailsLine.JobId;
                        ((EmployeePayrollDetailsLine)newDetailsLine).UpdatedWagesPayrollCategory = item as WagesPayrollCategory;

                        employee.StandardPay.Remove(payrollDetailsLine);
                        employee.StandardPay.Add(newDetailsLine);
                        employeePayrollDetailsService.UpdateItem(ds, employee, false);
                    }
                }
            }
            // Scenario 3 - hourly wages category changes have been made
            // If the hourly rate has been updated, all associated employee standard pay needs to be recalculated and saved
            else if (item.WageType == WagePayrollCategoryType.Hourly)
            {
                // Only a change to the rate basis, the multiplier or the fixed hourly rate
                // triggers recalculation; edits to other fields leave existing line amounts as
                // they are.
                if (itemOriginal.PayRate != item.PayRate || itemOriginal.PayRateMultiplier != item.PayRateMultiplier || itemOriginal.FixedHourlyPayRate != item.FixedHourlyPayRate)
                {
                    var employeesWithWagesCategory = employeePayrollDetailsService.GetEmployeesWithWagesDetailLine(basicPayrollCategoryRefVo);
                    foreach (var employeeId in employeesWithWagesCategory)
                    {
                        var employee = employeePayrollDetailsService.GetEmployeePayrollDetailsByEmployee(ds, employeeId);
                        var payrollDetailsLine = employee.StandardPay.OfType<IEmployeePayrollDetailsHourlyWagesLine>().FirstOrDefault(s => s.HourlyWagesPayrollCategoryId == item.Id);

                        if (payrollDetailsLine != null)
                        {
                            // Recalculation goes through the employee payroll details service, and
                            // only the line's Amount changes; its hours are kept.
                            payrollDetailsLine.Amount = employeePayrollDetailsService.RecalculateStandardPay(payrollDetailsLine, item, employee);
                            employeePayrollDetailsService.UpdateItem(ds, employee, false);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Amount = hourly rate × line hours, rounded to 2 decimals. A fixed-rate category uses
        /// FixedHourlyPayRate; otherwise the rate is PayRateMultiplier × the employee's hourly
        /// rate. Example: multiplier 1.5, employee hourly rate 30, 8 hours gives 45 × 8 = 360.00.
        /// </summary>
        public decimal RecalculateStandardPay(IEmployeePayrollDetailsHourlyWagesLine hourlyWagesLine, IWagesPayrollCategory item, IEmployeePayrollDetails employeePayrollDetail)
        {
            decimal newHourlyRate = 0;

            // get latest amount for that payroll category.
            if (item.PayRate == HourlyWagesPayRate.FixedRate)
            {
                newHourlyRate = item.FixedHourlyPayRate;
            }
            else
            {
                // With no employee details and a non-fixed rate, the rate stays 0 and the amount
                // returned is 0.
                if (employeePayrollDetail != null)
                {
                    // Salaried employees get a derived hourly rate of AnnualSalary / pays per year
                    // / WeeklyPayPeriodHours; for example, if NumberOfPaysPerYear returns 52 and
                    // the hours are 40, a 52000 salary gives 52000 / 52 / 40 = 25.
                    var employeeHourlyRate =
                        employeePayrollDetail.PayBasis == EmployeePayBasis.Hourly ? employeePayrollDetail.HourlyRate : employeePayrollDetail.AnnualSalary / PayrollUtility.NumberOfPaysPerYear((int)employeePayrollDetail.PayFrequency) / employeePayrollDetail.WeeklyPayPeriodHours;
                    newHourlyRate = item.PayRateMultiplier * employeeHourlyRate;
                }
            }

            return RoundingUtility.Round(newHourlyRate * hourlyWagesLine.Hours, 2);
        }

		/// <summary>
		/// The checks form an else-if chain in priority order (system item, timesheets, pay history
		/// or payment events, standard pay, other categories), so at most one error is returned,
		/// and an empty list allows the delete.
		/// </summary>
		protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IWagesPayrollCategory itemToDelete)
		{
			var results = new List<IValidationResult>();

			if (itemToDelete.IsSystem)
			{
				results.Add(new ValidationResult
				{
					BusinessObject = itemToDelete,
					Code = ValidationCodes.IsASystemItem,
					Severity = Severity.Error
				});
			}
			else if (IsReferenceByTimesheet(ds, itemToDelete))
			{
				results.Add(new ValidationResult
				{
					BusinessObject = itemToDelete,
					Code = ValidationCodes.IsReferencedByTimesheetEntry,
					Severity = Severity.Error
				});
			}
			else if (IsReferenceByPayHistory(ds, itemToDelete) || IsReferencedByEmployeePaymentEvent(ds, itemToDelete))
			{
				results.Add(new ValidationResult
				{
					BusinessObject = itemToDelete,
					Code = ValidationCodes.IsReferencedByPayHistory,
					Severity = Severity.Error
				});
			}
			else if (IsReferencedByStandardPay(ds, itemToDelete))
			{
				results.Add(new ValidationResult
				{
					BusinessObject = itemToDelete,
					Code = ValidationCodes.IsReferencedByStandardPay,
					Severity = Severity.Error
				});
			}
			else if (IsReferencedByEntitlement(ds, itemToDelete) || IsReferencedByDeduction(ds, itemToDelete) ||
			         IsReferencedByEmployerExpense(ds, itemToDelete) || IsReferencedBySuperannuation(ds, itemToDelete))
			{
				results.Add(new ValidationResult
				{
					BusinessObject = itemToDelete,
					Code = ValidationCodes.IsReferencedByPayrollCategory,
					Severity = Severity.Error
				});
			}

			return results;
		}

		/// <summary>
		/// Lets a caller check an update before saving it; the validation runs in its own unit of
		/// work, and the returned List is fully built before that unit of work is disposed.
		/// </summary>
		public IEnumerable<IValidationResult> PreUpdateValidation(IWagesPayrollCategory entity)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(true))
			{
				return PerformUpdateValidation(ds, entity);
			}
		}

		/// <summary>
		/// The first two checks are exclusive and add at most one error; the STP phase 2 checks run
		/// independently and can add more errors to the same list.
		/// </summary>
		protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, IWagesPayrollCategory entity)
		{
			var results = new List<IValidationResult>();

			// A wage type change is rejected while any timesheet entry or activity slip references
			// the category; each helper reloads the stored item to detect the change.
			if (IsReferenceByTimesheetWhenWageTypeModified(ds, entity) || IsReferenceByActivitySlipWhenWageTypeModified(ds, entity))
			{
				results.Add(new ValidationResult
				{
					BusinessObject = entity,
					Code = ValidationCodes.WagesCategoryReferencedInTimesheet,
					Severity = Severity.Error
				});
			}
			else if (entity.WageType == WagePayrollCategoryType.Salary && IsReferencedByEntitlement(ds, entity))
			{
				results.Add(new ValidationResult
				{
					BusinessObject = entity,
					Code = ValidationCodes.CannotChangeSalaryCategoryAsReferencedByEntitlement,
					Severity = Severity.Error
				});
			}

			if (StpPhaseHelper.IsStpPhase2(CompanyFile))
			{
				// Loaded once more here so the STP checks compare against the stored values.
				var originCategory = GetItemById(entity.Id);

				// Whether the category is ETP is decided from the original, so an ETP category
				// cannot change its Stp2Category even to something non-ETP.
				if (originCategory.Stp2Category != entity.Stp2Category
				    && StpCategoryHelper.IsEtpCategory(originCategory))
				{
					results.Add(new ValidationResult
					{
						BusinessObject = entity,
						Code = ValidationCodes.StpIncomeTypeForEtpCategoryNotAllowModifiy,
						Severity = Severity.Error
					});
				}

				// Matching on the original description means renaming one of these categories is
				// itself caught by the description check below.
				if (originCategory.Description == FinalPayUnusedAnnualLeave || originCategory.Description == FinalPayAnnualLeaveLoading)
				{
					// Pairs original and incoming item so each immutable-property check reads both
					// through one selector.
					var pair = (originCategory, entity);
					ValidateImmutableProperty(pair, p => p.Description, ValidationCodes.LumpSumFInalPayRecagegoryModifiedDescription, results);
					ValidateImmutableProperty(pair, p => p.StpCategory, ValidationCodes.LumpSumFInalPayRecagegoryModifiedStpCategory, results);
					// The three checks can each add an error, so a single update may report up to
					// three problems here.
					ValidateExemptionsChanged(originCategory, entity, results);
				}

			}
			return results;
		}

		/// <summary>
		/// Compares the selected property on both versions with the origin value's Equals, so
		/// strings compare by content and enums by value; any difference adds one error against the
		/// incoming item.
		/// </summary>
		private void ValidateImmutableProperty<TProperty>(
	      (IWagesPayrollCategory Origin, IWagesPayrollCategory Target) pair,
	      Func<IWagesPayrollCategory, TProperty> getPropertyValue,
	      ValidationCodes errorCode,
	      List<IValidationResult> results)
		{
			var value1 = getPropertyValue(pair.Origin);
			var value2 = getPropertyValue(pair.Target);
			if (!value1.Equals(value2))
			{
				results.Add(new ValidationResult
				{
					BusinessObject = pair.Target,
					Code = errorCode,
					Severity = Severity.Error
				});
			}
		}

		/// <summary>
		/// Each reference check below creates its service on demand and asks whether it references
		/// this category id through the given session.
		/// </summary>
		private bool IsReferencedByEntitlement(IDataSession ds, IWagesPayrollCategory item)
		{
			var entitlementPayCatService =
				CompanyFile.Application.CreateService<IEntitlementPayrollCategoryService>(CompanyFile) as
					ISAPIEntitlementPayrollCategoryService;
			return entitlementPayCatService.HasReferenceToHourlyWagesPayrollCategory(ds, item.Id);
		}

		private bool IsReferencedByDeduction(IDataSession ds, IWagesPayrollCategory item)
		{
			var deductionPayCatService =
				CompanyFile.Application.CreateService<IDeductionPayrollCategoryService>(CompanyFile) as
					ISAPIDeductionPayrollCategoryService;
			return deductionPayCatService.HasReferenceToHourlyWagesPayrollCategory(ds, item.Id);
		}

		private bool IsReferencedByEmployerExpense(IDataSession ds, IWagesPayrollCategory item)
		{
			var expensePayCatService =
				CompanyFile.Application.CreateService<IExpensePayrollCategoryService>(CompanyFile) as
					ISAPIExpensePayrollCategoryService;
			return expensePayCatService.HasReferenceToHourlyWagesPayrollCategory(ds, item.Id);
		}

		/// <summary>
		/// Checks super deductions before tax, then after tax, then super expense, stopping at the
		/// first reference found.
		/// </summary>
		private bool IsReferencedBySuperannuation(IDataSession ds, IWagesPayrollCategory item)
		{
			var reference = (CompanyFile.Application.CreateService<ISuperannuationDeductionBeforeTaxPayrollCategoryService>(CompanyFile) as
					ISAPISuperannuationDeductionBeforeTaxPayrollCategoryService).HasReferenceToHourlyWagesPayrollCategory(ds, item.Id);
			if (!reference)
			{
				reference = (CompanyFile.Application.CreateService<ISuperannuationDeductionAfterTaxPayrollCategoryService>(CompanyFile) as
						ISAPISuperannuationDeductionAfterTaxPayrollCategoryService).HasReferenceToHourlyWagesPayrollCategory(ds, item.Id);
			}

			if (!reference)
			{
				reference = (CompanyFile.Application.CreateService<ISuperannuationExpensePayrollCategoryService>(CompanyFile) as
						ISAPISuperannuationExpensePayrollCategoryService).HasReferenceToHourlyWagesPayrollCategory(ds, item.Id);
			}

			return reference;
		}

		/// <summary>
		/// True when any employee's standard pay uses this wages category, which blocks the delete.
		/// </summary>
		private bool IsReferencedByStandardPay(IDataSession ds, IWagesPayrollCategory item)
		{
			var employeePayrollDetailsService = CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile) as ISAPIEmployeePayrollDetailsService;

			return employeePayrollDetailsService.HasReferenceToWagesPayrollCategory(ds, item.Id);
		}

		private bool IsReferencedByEmployeePaymentEvent(IDataSession ds, IWagesPayrollCategory itemToDelete)
		{
			var paymentEventService = CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile) as ISAPIEmployeePaymentEventService;
			return paymentEventService.HasReferenceToHourlyPayrollCategory(ds, itemToDelete.Id);
		}

		private bool IsReferenceByTimesheet(IDataSession ds, IWagesPayrollCategory item)
		{
			var timesheetService = CompanyFile.Application.CreateService<ITimesheetEntryService>(CompanyFile) as ISAPITimesheetEntryService;
			return timesheetService.HasReferenceToHourlyWagesPayrollCategory(ds, item.Id);
		}

		/// <summary>
		/// Returns false without querying timesheets when the wage type is unchanged, because
		/// &amp;&amp; short-circuits.
		/// </summary>
		private bool IsReferenceByTimesheetWhenWageTypeModified(IDataSession ds, IWagesPayrollCategory item)
		{
			var timesheetService = CompanyFile.Application.CreateService<ITimesheetEntryService>(CompanyFile) as ISAPITimesheetEntryService;
			var originItem = GetItemById(item.Id);
			return originItem.WageType != item.WageType && timesheetService.HasReferenceToHourlyWagesPayrollCategory(ds, item.Id);
		}

		/// <summary>
		/// Same rule as the timesheet check, applied to activity slips.
		/// </summary>
		private bool IsReferenceByActivitySlipWhenWageTypeModified(IDataSession ds, IWagesPayrollCategory item)
		{
			var activitySlipService = CompanyFile.Application.CreateService<IActivitySlipService>(CompanyFile) as ISAPIActivitySlipService;
			var originItem = GetItemById(item.Id);
			return originItem.WageType != item.WageType && activitySlipService.HasReferenceToHourlyWagesPayrollCategory(ds, item.Id);
		}

		/// <summary>
		/// Used only by delete validation; any pay history register entry for the category blocks
		/// deletion.
		/// </summary>
		private bool IsReferenceByPayHistory(IDataSession ds, IWagesPayrollCategory itemToDelete)
		{
			var employeePayrollCategoryRegistersService =
				CompanyFile.Application.CreateService<IEmployeePayrollCategoryRegistersService>(CompanyFile) as
					ISAPIEmployeePayrollCategoryRegistersService;
			return employeePayrollCategoryRegistersService.HasReferenceToPayrollCategory(ds, itemToDelete.Id);
		}

		/// <summary>
		/// Reports at most one error. Different counts fail at once; otherwise both lists are
		/// sorted by PayrollCategoryId and compared pairwise. Example: original ids {3, 7} and new
		/// ids {7, 4} sort to {3, 7} and {4, 7}, mismatching at index 0. Only PayrollCategoryId is
		/// compared, not the category type.
		/// </summary>
		private void ValidateExemptionsChanged(IWagesPayrollCategory origin, IWagesPayrollCategory target, List<IValidationResult> results)
		{
			if (origin.ExemptPayrollCategories.Count != target.ExemptPayrollCategories.Count)
			{
				results.Add(new ValidationResult
				{
					BusinessObject = target,
					Code = ValidationCodes.LumpSumFInalPayRecagegoryModifiedExemptions,
					Severity = Severity.Error
				});
			}
			else
			{
				var exemptPayrollCategoriesOrigin = origin.ExemptPayrollCategories.OrderBy(p => p.PayrollCategoryId).ToList();
				var exemptPayrollCategoriesPresent = target.ExemptPayrollCategories.OrderBy(p => p.PayrollCategoryId).ToList();

				// they are the same count but not necessarily the same refs so check
				for (int i = 0; i < origin.ExemptPayrollCategories.Count; i++)
				{
					if (exemptPayrollCategoriesOrigin[i].PayrollCategoryId != exemptPayrollCategoriesPresent[i].PayrollCategoryId )
					{
						results.Add(new ValidationResult
						{
							BusinessObject = target,
							Code = ValidationCodes.LumpSumFInalPayRecagegoryModifiedExemptions,
							Severity = Severity.Error
						});
						// One mismatch is enough; stopping here avoids repeated errors for the
						// same change.
						break;
					}
				}
			}
		}

		/// <summary>
		/// CREATES AN EMPTY INSTANCE OF WagesExemptPayrollCategoryRef
		/// </summary>
		public IWagesExemptPayrollCategoryRef GetNewWagesExemptPayrollCategoryRef()
		{
			// Returns a blank ref that callers fill in with a type and id, as the removal methods
			// below do.
			return new WagesExemptPayrollCategoryRefVO();
		}

		/// <summary>
		/// Calls repository to get a new system item for the specified type
		/// i.e. non-editable, and cannot be deleted, built in to the software means it can update links to other 'system' information
		/// </summary>
		/// <returns></returns>
		public IWagesPayrollCategory GetNewSystemItem(bool salaryWagesPayrollCategory)
		{
			// The flag is passed straight through to the repository.
			return HourlyWagesPayrollCategoryRepository.GetNewSystemItem(salaryWagesPayrollCategory);
		}
		/// <summary>
		/// CREATES AN EMPTY INSTANCE OF IWagesPayrollCategory
		/// </summary>
		public IWagesPayrollCategory GetNewHourlyWagesItem()
		{
			return HourlyWagesPayrollCategoryRepository.GetNewHourlyWagesItem();
		}

		/// <summary>
		/// Removes exempt reference to Deduction from all Wages categories
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="deductionPayrollCategoryId"></param>
		public void RemoveWagesDeductionExemption(IDataSession ds, int deductionPayrollCategoryId)
		{
			// The ref built here serves both as the repository query key and as the value passed
			// to Remove on each matched category.
			var refItem = GetNewWagesExemptPayrollCategoryRef();
			refItem.PayrollCategoryTypeEnum = WagesExemptPayrollCategoryType.Deduction;
			refItem.PayrollCategoryId = deductionPayrollCategoryId;
			var wagesByRef = HourlyWagesPayrollCategoryRepository.GetWagesByExemptionDeduction(ds, refItem);
			foreach (var item in wagesByRef)
			{
				item.ExemptPayrollCategories.Remove(refItem);
				// Each changed category is saved through UpdateItemWithNoValidation in the
				// caller's session.
				UpdateItemWithNoValidation(ds, item);
			}
		}

		/// <summary>
		/// Removed exempt reference to Tax from all Wages categories
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="taxPayrollCategoryId"></param>
		public void RemoveWagesTaxExemption(IDataSession ds, int taxPayrollCategoryId)
		{
			var refItem = GetNewWagesExemptPayrollCategoryRef();
			refItem.PayrollCategoryTypeEnum = WagesExemptPayrollCategoryType.Tax;
			refItem.PayrollCategoryId = taxPayrollCategoryId;
			// Tax counterpart of the deduction removal above, using the tax-specific repository
			// query.
			var wagesByRef = HourlyWagesPayrollCategoryRepository.GetHourlyWagesByExemptionTax(ds, refItem);
			foreach (var item in wagesByRef)
			{
				item.ExemptPayrollCategories.Remove(refItem);
				UpdateItemWithNoValidation(ds, item);
			}
		}

		/// <summary>
		/// Add/remove add super exemption
		/// ADD when new superg exemption is flagged as excluded
		/// REMOVE when an existing superg exemption is un-flagged as excluded
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="item"></param>
		/// <param name="itemOriginal"></param>
		private void SyncSuperGuaranteeExclusion(IDataSession ds, ISAPIWagesPayrollCategory item, IWagesPayrollCategory itemOriginal)
		{
			// Adds or removes the super guarantee exemption only when the exclusion flag differs
			// from the stored version; nothing happens if the service is not the SAPI type.
			// UpdateItemToRepository calls it before the base update.
			var superannuationService =
				CompanyFile.Application.CreateService<ISuperannuationExpensePayrollCategoryService>(CompanyFile) as
					ISAPISuperannuationExpensePayrollCategoryService;

			if (superannuationService != null)
			{
				// reference will be handled on insert
				if (item.IsNew)
				{
					// New items are handled by OnAfterItemInserted, so syncing here as well would
					// add the exemption twice.
					return;
				}

				if (itemOriginal.IsExcludedFromSuperGuarantee != item.IsExcludedFromSuperGuarantee)
				{
					if (item.IsExcludedFromSuperGuarantee)
					{
						superannuationService.AddSuperGuaranteeWagesExemption(ds, item.Id);
					}
					else
					{
						superannuationService.RemoveSuperGuaranteeWagesExemption(ds, item.Id);
					}
				}
			}
		}

		/// <summary>
		/// Method to check if an Account is referenced.
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="accountId"></param>
		/// <returns></returns>
		public bool IsAccountReferenced(IDataSession ds, int accountId)
		{
			// Delegates directly to the repository in the caller's session.
			return HourlyWagesPayrollCategoryRepository.IsAccountReferenced(ds, accountId);
		}

		/// <summary>
		/// Returns wages categories that can be referenced by advanced exemptions
		/// i.e. excludes salary and system categories
		/// </summary>
		/// <returns></returns>
		public IEnumerable<IWagesExemptPayrollCategorySummary> GetAllAllowableExemptions()
		{
			// Runs the repository query inside its own unit of work, disposed when the method
			// returns.
			using (var ds = CompanyFile.GetNewUnitOfWork(true))
			{
				return HourlyWagesPayrollCategoryRepository.GetAllAllowableExemptions(ds);
			}
		}

		/// <summary>
		/// Returns ALL hourly wages categories that exist, excluding system categories
		/// </summary>
		/// <returns></returns>
		public IEnumerable<IWagesPayrollCategory> GetAllHourlyWages()
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(true))
			{
				// ToList materialises the results before the unit of work is disposed.
				return HourlyWagesPayrollCategoryRepository.GetAllHourlyWages(ds).Cast<IWagesPayrollCategory>().ToList();
			}
		}

		/// <summary>
		/// Returns the system (catch-all) hourly wages category
		/// </summary>
		/// <returns></returns>
		public IWagesPayrollCategory GetSystemHourlyWages()
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(true))
			{
				// The system categories are found through payroll settings; with no settings both
				// lookups return null.
				var payrollSettings = (CompanyFile.Application.CreateService<IPayrollSettingsService>(CompanyFile) as ISAPIPayrollSettingsService).GetPayrollSettings(ds);
				// The default hourly category id stored in payroll settings identifies the system
				// hourly category.
				return payrollSettings != null ? GetItemById(ds, payrollSettings.DefaultHourlyWagesPayrollCategoryId) : null;
			}
		}

		/// <summary>
		/// Returns the system (catch-all) salary wages category
		/// </summary>
		/// <returns></returns>
		public IWagesPayrollCategory GetSystemSalaryWages()
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(true))
			{
				var payrollSettings = (CompanyFile.Application.CreateService<IPayrollSettingsService>(CompanyFile) as ISAPIPayrollSettingsService).GetPayrollSettings(ds);
				// Same lookup as above, using the default salary category id instead.
				return payrollSettings != null ? GetItemById(ds, payrollSettings.DefaultSalaryWagesPayrollCategoryId) : null;
			}
		}
	}
}
