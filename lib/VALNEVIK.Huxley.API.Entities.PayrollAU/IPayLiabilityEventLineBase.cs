using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A line of a liability payment: the amount paid off the liability account for one payroll category.</summary>
    public interface IPayLiabilityEventLineBase : IDomainObject
    {
        int Id { get; }

        int AccountId { get; }

        IMutableAmount Amount { get; }

        IList<IPayLiabilityDetails> PayLiabilityDetails { get; }
    }
}
