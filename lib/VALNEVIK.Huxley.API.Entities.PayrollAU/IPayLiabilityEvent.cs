using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A payment of payroll liabilities (tax withheld, deductions, expenses, super) out of an account.</summary>
    public interface IPayLiabilityEvent : IBaseTransferEvent
    {
        int? CardId { get; set; }

        string CardLastName { get; set; }

        string CardFirstName { get; set; }

        string CardCompanyName { get; set; }

        IList<IPayLiabilityEventLineBase> Lines { get; }

        bool? IsElectronicallyProcessed { get; }

        int? ReversedPayLiabilityEventId { get; set; }

        /// <summary>The payee's reference printed with the payment.</summary>
        string Text01 { get; set; }
    }
}
