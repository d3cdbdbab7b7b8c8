using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API;
using System.Linq;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Linq;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the SuperannuationExpensePayrollCategory service.
    /// </summary>
    public interface ISAPISuperannuationExpensePayrollCategoryService : IIntSuperannuationExpensePayrollCategoryService, ISAPIBusinessObjectService<ISuperannuationExpensePayrollCategory>
    {
        bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession session, int hourlyPayrollCategoryId);

        bool HasReferenceToSalaryWagesPayrollCategory(IDataSession session, int salaryPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId);

        bool IsAccountReferenced(IDataSession session, int accountId);

        void AddSuperGuaranteeWagesExemption(IDataSession ds, int wagePayrollCategoryId);

        void RemoveSuperGuaranteeWagesExemption(IDataSession ds, int wagePayrollCategoryId);

        void RemoveSuperExpenseWagesExemption(IDataSession ds, int wagePayrollCategoryId);
    }
}
