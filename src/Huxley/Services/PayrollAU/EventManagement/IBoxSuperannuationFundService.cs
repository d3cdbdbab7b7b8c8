/*
 * Provides the superannuation fund service with no members of its own. Every operation comes from
 * the generic business object service, typed to the fund entity and its service-model interface.
 * The attributes register it under its service interface and endpoint contract.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.Core;

namespace Huxley.Services.PayrollAU.EventManagement
{
  [RegisterProfiledType(typeof (IIBoxSuperannuationFundService))]
  [EndpointContract(typeof (IIntIBoxSuperannuationFundService))]
  public class IBoxSuperannuationFundService : BusinessObjectService<IIBoxSuperannuationFund, ISAPIIBoxSuperannuationFund>, ISAPIIBoxSuperannuationFundService
  {
    public IBoxSuperannuationFundService(ICompanyFile cf)
      : base(cf)
    {
    }
  }
}
