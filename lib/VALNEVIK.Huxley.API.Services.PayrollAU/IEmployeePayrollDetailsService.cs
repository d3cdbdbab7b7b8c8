using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Payroll;
using VALNEVIK.Huxley.Utilities.Logging;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Context;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Context;
using VALNEVIK.Huxley.DataAccessLayer.Helpers;
using VALNEVIK.Huxley.DataAccessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Collaboration.Requests;
using VALNEVIK.Huxley.API.Collaboration;
using VALNEVIK.Huxley.API;
using VALNEVIK.Framework.Activation;
using VALNEVIK.Common;
using System.Linq;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// EmployeePayrollDetails
    /// </summary>
    public interface IEmployeePayrollDetailsService : IBusinessObjectService<IEmployeePayrollDetails>
    {
        IEmployeePayrollDetailsLine GetNewSalaryLine();

        IEmployeePayrollDetailsHourlyWagesLine GetNewHourlyLine();

        IEmployeePayrollDetailsDeductionLine GetNewDeductionLine();

        IEmployeePayrollDetailsEntitlementLine GetNewEntitlementLine();

        IEmployeePayrollDetailsExpenseLine GetNewExpenseLine();

        IEmployeePayrollDetailsUserDefinedDeductionLine GetNewUserDefinedDeductionLine();

        IEmployeePayrollDetailsUserDefinedEntitlementLine GetNewUserDefinedEntitlementLine();

        IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine();

        IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine();

        IEmployeePayrollDetailsSuperannuationExpenseLine GetNewSuperannuationExpenseLine();

        IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine GetNewUserDefinedSuperannuationDeductionAfterTaxLine();

        IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine GetNewUserDefinedSuperannuationDeductionBeforeTaxLine();

        IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine GetNewUserDefinedSuperannuationExpenseLine();

        IEmployeePayrollDetails GetEmployeePayrollDetailsByEmployee(int employeeId);

        IEmployeePayrollDetailsTaxLine GetNewTaxLine();

        IEmployeeTerminationDetails GetNewEmployeeTerminationDetailsVO(DateTime terminationDate);

        IBasicPayrollCategoryRef GetNewBasicPayrollCategoryRefVO(int payrollCategoryId, PayrollCategoryType type);

        IEnumerable<int> GetEmployeesWithWagesDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithTaxDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithExpenseDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithEntitlementDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithDeductionDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithSuperExpenseDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithSuperDeductionAfterTaxDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithSuperDeductionBeforeTaxDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        decimal RecalculateStandardPay(IEmployeePayrollDetailsHourlyWagesLine hourlyWagesLine, IWagesPayrollCategory item, IEmployeePayrollDetails employeePayrollDetail);

        void UpdateEmployeesWithPayrollDetailLine(IBasicPayrollCategoryRef payrollCategoryRef, IEnumerable<int> removeFromEmployees, IEnumerable<int> addToEmployees);

        IEmployeePayrollDetailsLineBase GetPayrollDetailsLine(IBasicPayrollCategoryRef payrollCategoryRef, int empPayrollDetailsId, IWagesPayrollCategory entity);

        IEmployeePayrollDetailsEntitlementAccrual GetNewEntitlementAccrual(int entitlementPayrollCategoryId, int payrollYear);

        IEnumerable<IEmployeePayrollCategoryRegisters> GetCalculatedPayHistory(int employeeId, int yearOffset);

        IEnumerable<int> GetEmployeesOnHourlyBasisPayroll();

        IEnumerable<int> GetEmployeesOnSalaryBasisPayroll();

        IEnumerable<IEmployeePayrollDetails> GetItemsByIds(int[] ids);
    }
}
