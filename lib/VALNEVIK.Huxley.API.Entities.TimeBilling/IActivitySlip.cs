using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// An activity slip of the company file.
    /// </summary>
    public interface IActivitySlip : IAggregateRoot
    {
        int Id { get; }

        decimal AlreadyBilledAmount { get; set; }

        decimal AlreadyBilledCount { get; set; }

        decimal PaidToEmployeeAmount { get; set; }
    }
}
