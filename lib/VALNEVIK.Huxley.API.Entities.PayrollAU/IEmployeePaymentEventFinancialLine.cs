using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A pay line with an amount posted to an account, which may be split between jobs.</summary>
    public interface IEmployeePaymentEventFinancialLine : IEmployeePaymentEventLineBase
    {
        int AccountId { get; set; }

        IMutableAmount Amount { get; }

        IList<IEmployeePaymentEventFinancialLineJobAllocation> JobAllocationList { get; }
    }
}
