using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a line that spends money on an account.</summary>
    public interface ISAPICashPaymentEventLine : ICashPaymentEventLine
    {
        decimal? UnitCount { get; set; }
    }
}
