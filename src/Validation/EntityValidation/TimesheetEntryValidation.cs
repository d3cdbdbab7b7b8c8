/*
 * Rules for timesheet entries, most of which cast CompanyFile to ISAPICompanyFile and DataSession
 * to a unit of work and then read from the repository factory. They check that the hourly wages
 * category exists, is of the hourly wage type and appears on the employee's standard pay. They
 * also check that the employee, customer and job exist. Finally, they check that neither the
 * category of an entry with paid hours nor the employee of a saved entry differs from what is
 * stored. On failure, each sets a code on args.Result and returns false.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation;

public static class TimesheetEntryValidation
{
	public static bool ValidateHourlyWagesPayrollCategoryExists(object businessObject, BusinessRuleArgs args)
	{
		ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
		VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork dataSession = (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork)args.DataSession;
		ITimesheetEntry timesheetEntry = (ITimesheetEntry)businessObject;
		if (companyFile.RepositoryFactory.GetRepository<ISAPIWagesPayrollCategory>().GetItemById(dataSession, timesheetEntry.HourlyWagesPayrollCategoryId) == null)
		{
			args.Result.Code = ValidationCodes.HourlyWagesPayrollCategoryMustExist;
			return false;
		}
		return true;
	}

	public static bool ValidateWagesPayrollCategoryIsHourlyWages(object businessObject, BusinessRuleArgs args)
	{
		ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
		VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork dataSession = (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork)args.DataSession;
		ITimesheetEntry timesheetEntry = (ITimesheetEntry)businessObject;
		ISAPIWagesPayrollCategory wagePayrollCategory = companyFile.RepositoryFactory.GetRepository<ISAPIWagesPayrollCategory>().GetItemById(dataSession, timesheetEntry.HourlyWagesPayrollCategoryId);
		// A missing category passes here, because ValidateHourlyWagesPayrollCategoryExists reports
		// that case, so the two rules don't both fire for it.
		if (wagePayrollCategory != null && wagePayrollCategory.WageType != WagePayrollCategoryType.HourlyWage)
		{
			args.Result.Code = ValidationCodes.HourlyWagesCategoryMustBeHourlyWagesCategory;
			return false;
		}
		return true;
	}

	public static bool ValidateWagesPayrollCategoryIsLinkedToEmployeePayrollDetails(object businessObject, BusinessRuleArgs args)
	{
		ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
		VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork dataSession = (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork)args.DataSession;
		ITimesheetEntry timeSheetEntry = (ITimesheetEntry)businessObject;
		// Fails when the employee has no payroll details, or when no hourly wages line in
		// StandardPay carries this category id; lines of other types are ignored. Example: hourly
		// lines for categories 5 and 7 pass category 7 and fail category 9.
		if (!(((IEmployeePayrollDetailsRepository)companyFile.RepositoryFactory.GetRepository<ISAPIEmployeePayrollDetails>()).GetEmployeePayrollDetailsByEmployee(dataSession, timeSheetEntry.EmployeeId) is ISAPIEmployeePayrollDetails employeePayrollDetails) || !employeePayrollDetails.StandardPay.OfType<IEmployeePayrollDetailsHourlyWagesLine>().Any((IEmployeePayrollDetailsHourlyWagesLine l) => l.HourlyWagesPayrollCategoryId == timeSheetEntry.HourlyWagesPayrollCategoryId))
		{
			args.Result.Code = ValidationCodes.NotLinkedToEmployeeCategory;
			return false;
		}
		return true;
	}

	public static bool ValidateEmployeeExists(object businessObject, BusinessRuleArgs args)
	{
		ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
		ITimesheetEntry timesheetEntry = (ITimesheetEntry)businessObject;
		// The id must belong to a card of type PayrollEmployee, so a card of another type fails
		// just like a missing one.
		if (!((ICardRepository)companyFile.RepositoryFactory.GetRepository<ISAPICard>()).CardIsType(args.DataSession as VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork, timesheetEntry.EmployeeId, CardType.PayrollEmployee))
		{
			args.Result.Code = ValidationCodes.EmployeeMustExistInTimesheetEntry;
			return false;
		}
		return true;
	}

	public static bool ValidateCustomerExists(object businessObject, BusinessRuleArgs args)
	{
		ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
		VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork dataSession = (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork)args.DataSession;
		ITimesheetEntry timesheetEntry = (ITimesheetEntry)businessObject;
		// The customer is optional: a null CustomerId passes, and a given id must be a Customer
		// card.
		if (timesheetEntry.CustomerId.HasValue && !((ICardRepository)companyFile.RepositoryFactory.GetRepository<ISAPICard>()).CardIsType(dataSession, timesheetEntry.CustomerId.Value, CardType.Customer))
		{
			args.Result.Code = ValidationCodes.CustomerMustExistInTimesheetEntry;
			return false;
		}
		return true;
	}

	public static bool ValidateJobExists(object businessObject, BusinessRuleArgs args)
	{
		ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
		VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork dataSession = (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork)args.DataSession;
		ITimesheetEntry timesheetEntry = (ITimesheetEntry)businessObject;
		// The job is optional in the same way: only a JobId that is present is looked up.
		if (timesheetEntry.JobId.HasValue && companyFile.RepositoryFactory.GetRepository<ISAPIJob>().GetItemById(dataSession, timesheetEntry.JobId.Value) == null)
		{
			args.Result.Code = ValidationCodes.JobMustExistInTimesheetEntry;
			return false;
		}
		return true;
	}

	public static bool PayrollCategoryAlreadyUsedOnPaycheque(object businessObject, BusinessRuleArgs args)
	{
		// Only entries with non-zero HoursPaid are checked, against the stored entry fetched by Id
		// through an ITimesheetEntryService. Example: HoursPaid 0 skips the check, while HoursPaid
		// 3.5 with the category changed from 5 to 6 fails.
		if (businessObject is ITimesheetEntry timesheetEntry && timesheetEntry.HoursPaid != 0m)
		{
			int hourlyWagesPayrollCategoryId = args.CompanyFile.Application.CreateService<ITimesheetEntryService>(args.CompanyFile).GetItemById(timesheetEntry.Id).HourlyWagesPayrollCategoryId;
			if (timesheetEntry.HourlyWagesPayrollCategoryId != hourlyWagesPayrollCategoryId)
			{
				args.Result.Code = ValidationCodes.PayrollCategoryAlreadyUsedInPaycheque;
				return false;
			}
		}
		return true;
	}

	public static bool ValidateEmployeeNotChanged(object businessObject, BusinessRuleArgs args)
	{
		ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
		VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork dataSession = (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork)args.DataSession;
		ITimesheetEntry timesheetEntry = businessObject as ITimesheetEntry;
		IRepository<ISAPITimesheetEntry> repository = companyFile.RepositoryFactory.GetRepository<ISAPITimesheetEntry>();
		// New entries and entries not found in the repository pass. Only a stored entry whose
		// EmployeeId differs fails.
		if (timesheetEntry != null && !((IBusinessObject)timesheetEntry).IsNew && repository.GetItemById(dataSession, timesheetEntry.Id) is ISAPITimesheetEntry existingEntry && existingEntry.EmployeeId != timesheetEntry.EmployeeId)
		{
			args.Result.Code = ValidationCodes.EmployeeOnTimesheetEntryCannotBeChanged;
			return false;
		}
		return true;
	}
}
