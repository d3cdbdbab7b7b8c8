using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Stp;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API;
using System.Linq;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the WagesPayrollCategory service.
    /// </summary>
    public interface ISAPIWagesPayrollCategoryService : IIntWagesPayrollCategoryService, ISAPIBusinessObjectService<IWagesPayrollCategory>
    {
        void RemoveWagesDeductionExemption(IDataSession ds, int deductionPayrollCategoryId);

        void RemoveWagesTaxExemption(IDataSession ds, int taxPayrollCategoryId);

        bool IsAccountReferenced(IDataSession ds, int accountId);
    }
}
