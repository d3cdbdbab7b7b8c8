using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A box superannuation fund of the company file.
    /// </summary>
    public class IBoxSuperannuationFund : EntityBase, ISAPIIBoxSuperannuationFund
    {
        public ISAPIIBoxSuperannuationFund Clone()
        {
            return CloneAs<ISAPIIBoxSuperannuationFund>();
        }
    }
}
