/*
 * Extends the generic business object service for superannuation funds with two factories, one for
 * a system item and one for a new fund.
 */
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// SuperannuationFund
    /// </summary>
    public interface ISuperannuationFundService : IBusinessObjectService<ISuperannuationFund>
    {
        /// <summary>
        /// Its return type differs from the fund type the service manages.
        /// </summary>
        ISAPISuperannuationFund GetNewSystemItem();

        ISuperannuationFund GetNewSuperannuationFund();
    }
}
