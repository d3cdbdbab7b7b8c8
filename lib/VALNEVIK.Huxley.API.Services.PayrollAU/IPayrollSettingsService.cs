using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Framework;
using VALNEVIK.Huxley.BusinessLayer.ValidationContext;
using VALNEVIK.Huxley.BusinessLayer.Resources;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities.PayrollAU.WagesGroupPayrollCategoryCalculatorKeys;
using VALNEVIK.Huxley.BusinessLayer.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.Notification;
using VALNEVIK.Huxley.API.Services.Extensions;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.HuxleyRecord.Validation;
using VALNEVIK.Huxley.API.HuxleyRecord;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Entities.PayrollAU.WagesGroupPayrollCategoryCalculatorKeys;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API;
using System.Linq;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// PayrollSettings
    /// </summary>
    public interface IPayrollSettingsService : IBusinessObjectService<IPayrollSettings>
    {

        IPayrollSettings GetPayrollSettings();

        IPayrollSettings InsertDefaultPayrollSettings();

        bool PayrollLinkedAccountsExist();

        IPayrollSettings InsertPayrollSettingsAndSystemPayrollCategories(IPayrollSettings settings);
    }
}
