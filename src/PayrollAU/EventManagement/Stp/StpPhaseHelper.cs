/*
 * Reads the company's STP phase 2 property through the company property service. A missing or
 * non-boolean property counts as false.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Stp
{
    public class StpPhaseHelper
    {
        public static bool IsStpPhase2(ICompanyFile companyFile)
        {
            var stpPhasePropertyBool = companyFile.Application.CreateService<ICompanyPropertyService>(companyFile)
                .GetProperty(KnownCompanyProperty.StpPhase2) as ICompanyPropertyBool;
            return stpPhasePropertyBool?.Value ?? false;
        }
    }
}
