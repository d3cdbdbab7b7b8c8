/*
 * Each test saves one payroll or item record through its service, checks that a bad value is
 * refused with a known code, and then saves the corrected record. Supporting cards, categories and
 * items are first inserted straight through the data context with fixed record ids, which the
 * later service calls refer to. Because the class fixture is shared, everything saved here stays
 * in the company file for the class's other tests.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// One refusal and one pass through a payroll service's save.
    /// </summary>
    public class PayrollSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PayrollSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void SuperannuationFund_ASecondFundWithTheSameNameIsRefused_ARenamedOneIsSaved()
        {
            var service = _file.Application.CreateService<ISuperannuationFundService>(_file.CompanyFile);
            var first = service.GetNewItem();
            first.Description = "Retail Fund";
            Assert.True(service.InsertItem(first).Id > 0);

            var second = service.GetNewItem();
            // This name differs from the first fund only in letter case and is still refused, so
            // the name comparison ignores case.
            second.Description = "retail fund";
            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(second));
            Assert.Equal(ValidationCodes.SuperFundNameExists, refused.Results.Single().Code);

            // The refused object is reused; once renamed, it saves.
            second.Description = "Public Sector Fund";
            Assert.True(service.InsertItem(second).Id > 0);
        }
    
        [Fact]
        public void TimesheetEntry_AnEntryForACustomerCardIsRefused_OneForTheEmployeeOnTheirHourlyCategoryIsSaved()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // Card 950 is the employee and 951 a customer; category 960 is the hourly category
                // both timesheet entries name.
                uow.GetTable<Card>().InsertOnSubmit(new Card { RecordID = 950, Type = CardType.PayrollEmployee });
                uow.GetTable<Card>().InsertOnSubmit(new Card { RecordID = 951, Type = CardType.Customer });
                uow.GetTable<WagesPayrollCategory>().InsertOnSubmit(new WagesPayrollCategory { RecordID = 960, Description = "Hourly", WageType = WagePayrollCategoryType.HourlyWage });
                uow.SubmitChanges();
            }
            var details = _file.Application.CreateService<IEmployeePayrollDetailsService>(_file.CompanyFile);
            // The employee's payroll details get a standard pay hourly line on category 960,
            // linking the employee to that category before any timesheet is entered; the result of
            // this insert is not checked.
            var pay = details.GetNewItem();
            pay.EmployeeId = 950;
            var hourly = details.GetNewHourlyLine();
            hourly.HourlyWagesPayrollCategoryId = 960;
            pay.StandardPay.Add(hourly);
            details.InsertItem(pay);

            var service = _file.Application.CreateService<ITimesheetEntryService>(_file.CompanyFile);
            var entry = service.GetNewItem();
            // A customer card is not accepted as the employee of a timesheet entry.
            entry.EmployeeId = 951;
            entry.HourlyWagesPayrollCategoryId = 960;
            entry.Date = new DateTime(2026, 3, 2);
            entry.Hours = 7.5m;
            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(entry));
            Assert.Contains(refused.Results, r => r.Code == ValidationCodes.EmployeeMustExistInTimesheetEntry);

            // Switching to employee 950, with the same category, date and hours, saves the entry.
            entry.EmployeeId = 950;
            Assert.True(service.InsertItem(entry).Id > 0);
        }
    
        [Fact]
        public void WagesCategory_ABackPaymentYearOutOfRangeIsRefused_OneInRangeIsSaved()
        {
            var service = _file.Application.CreateService<IWagesPayrollCategoryService>(_file.CompanyFile);
            var wages = service.GetNewHourlyWagesItem();
            wages.Description = "Back pay";
            wages.StpCategory = STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages;
            wages.Stp2Category = STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages;
            // 1999 is refused as out of range and 2021 is accepted; the test shows no other
            // bounds.
            wages.BackFillYear = 1999;

            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(wages));
            Assert.Equal(ValidationCodes.BackFillYearMustBeInRange, refused.Results.Single().Code);

            wages.BackFillYear = 2021;
            Assert.True(service.InsertItem(wages).Id > 0);
        }
    
        [Fact]
        public void EntitlementCategory_LinkedToASalaryCategoryIsRefused_LinkedToAnHourlyOneIsSaved()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // 970 is an hourly category with a multiplier of 1, and 971 a salary category;
                // only 970 may be linked below.
                uow.GetTable<WagesPayrollCategory>().InsertOnSubmit(new WagesPayrollCategory { RecordID = 970, Description = "Base hourly", WageType = WagePayrollCategoryType.Hourly, PayRateMultiplier = 1m });
                uow.GetTable<WagesPayrollCategory>().InsertOnSubmit(new WagesPayrollCategory { RecordID = 971, Description = "Base salary", WageType = WagePayrollCategoryType.Salary });
                uow.SubmitChanges();
            }
            var hoursGroups = _file.Application.CreateService<IHourlyGroupPayrollCategoryService>(_file.CompanyFile);
            // The gross hours group is saved first so that its id exists for the entitlement.
            var grossHours = hoursGroups.GetNewSystemItem();
            grossHours.Description = "Gross Hours";
            grossHours = hoursGroups.InsertItem(grossHours);
            var service = _file.Application.CreateService<IEntitlementPayrollCategoryService>(_file.CompanyFile);
            // The leave accrues on the hours of the gross hours group.
            var leave = service.GetNewItem(grossHours.Id);
            leave.Description = "Annual leave";
            leave.LinkedWagesCategoryIds.Add(971);

            // The link to salary category 971 is the single cause of refusal.
            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(leave));
            Assert.Equal(ValidationCodes.EntitlementPayrollCategoryLinkedNotJustHourlyWageCategories, refused.Results.Single().Code);

            // The list is cleared before 970 is added; otherwise the salary link would remain and
            // refuse the save again.
            leave.LinkedWagesCategoryIds.Clear();
            leave.LinkedWagesCategoryIds.Add(970);
            Assert.True(service.InsertItem(leave).Id > 0);
        }
    
        [Fact]
        public void ItemActivity_ForAMissingItemIsRefused_ASecondOneForTheSameItemAndYearToo()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<Item>().InsertOnSubmit(new Item { RecordID = 980 });
                uow.SubmitChanges();
            }
            var service = _file.Application.CreateService<IItemActivityService>(_file.CompanyFile);
            var activity = service.GetNewItem();
            // Only item 980 was inserted, so 981 names no item.
            activity.ItemId = 981;
            activity.YearIndex = 1;
            var missing = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(activity));
            Assert.Equal(ValidationCodes.ItemActivityItemDoesntExist, missing.Results.Single().Code);

            activity.ItemId = 980;
            Assert.True(service.InsertItem(activity).Id > 0);

            // A second activity for item 980 and year index 1 repeats the saved one and is refused
            // as a duplicate.
            var again = service.GetNewItem();
            again.ItemId = 980;
            again.YearIndex = 1;
            var duplicate = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(again));
            Assert.Equal(ValidationCodes.ItemActivityDuplicated, duplicate.Results.Single().Code);
        }
    }
}
