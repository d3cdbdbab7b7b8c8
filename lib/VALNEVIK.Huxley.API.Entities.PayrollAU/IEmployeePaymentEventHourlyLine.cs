/*
 * Describes a pay-event line counted in hours over a period whose start and end dates are both
 * optional.
 */
namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A pay line counted in hours.</summary>
    public interface IEmployeePaymentEventHourlyLine : IEmployeePaymentEventLineBase
    {
        decimal Hours { get; set; }

        System.DateTime? StartDate { get; set; }

        System.DateTime? EndDate { get; set; }
    }
}
