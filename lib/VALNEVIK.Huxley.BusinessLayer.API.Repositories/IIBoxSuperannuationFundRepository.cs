using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// IBoxSuperannuationFund
    /// </summary>
    public interface IIBoxSuperannuationFundRepository : IRepository<ISAPIIBoxSuperannuationFund>
    {
    }
}
