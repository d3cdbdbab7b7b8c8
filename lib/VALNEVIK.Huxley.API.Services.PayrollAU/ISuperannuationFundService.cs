using VALNEVIK.Huxley.Services.API.PayrollAU;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Linq;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// SuperannuationFund
    /// </summary>
    public interface ISuperannuationFundService : IBusinessObjectService<ISuperannuationFund>
    {
        ISAPISuperannuationFund GetNewSystemItem();

        ISuperannuationFund GetNewSuperannuationFund();
    }
}
