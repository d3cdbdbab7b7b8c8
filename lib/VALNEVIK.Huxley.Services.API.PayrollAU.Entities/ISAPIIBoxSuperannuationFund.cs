using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of an i box superannuation fund.
    /// </summary>
    public interface ISAPIIBoxSuperannuationFund : IIBoxSuperannuationFund, ICloneable<ISAPIIBoxSuperannuationFund>
    {
    }
}
