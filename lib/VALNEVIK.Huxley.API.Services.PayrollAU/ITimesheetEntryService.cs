using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.ServiceModel;
using System.Linq;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// TimesheetEntry
    /// </summary>
    public interface ITimesheetEntryService : IBusinessObjectService<ITimesheetEntry>
    {
        bool HasReferenceToPayrollCategoryForEmployee(int cardId, int hourlyWagesPayrollCategoryId);
    }
}
