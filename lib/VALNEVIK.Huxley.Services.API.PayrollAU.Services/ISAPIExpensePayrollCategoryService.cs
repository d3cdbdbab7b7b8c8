using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityService.EmployeePaymentEventService;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityService.EmployeePayrollDetailService;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityService.EmployeePayCategoryRegisterService;
using System.Collections.Generic;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the ExpensePayrollCategory service.
    /// </summary>
    public interface ISAPIExpensePayrollCategoryService : IIntExpensePayrollCategoryService, ISAPIBusinessObjectService<IExpensePayrollCategory>
    {
        bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession session, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToSalaryWagesPayrollCategory(IDataSession session, int salaryWagesPayrollCategoryId);

        void RemoveExpenseWagesExemption(IDataSession ds, int salaryWagesPayrollCategoryId);

        bool IsAccountReferenced(IDataSession session, int accountId);
    }
}
