using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>The part of a pay line's amount that goes to a job.</summary>
    public interface IEmployeePaymentEventFinancialLineJobAllocation : IDomainObject
    {
        int JobId { get; set; }

        IMutableAmount Amount { get; }
    }
}
