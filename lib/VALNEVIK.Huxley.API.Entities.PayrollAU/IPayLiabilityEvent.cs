using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A payment of payroll liabilities.</summary>
    public interface IPayLiabilityEvent : IBusinessEventBase
    {
    }
}
