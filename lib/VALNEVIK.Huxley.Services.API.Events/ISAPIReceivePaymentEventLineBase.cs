using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a customer payment line.</summary>
    public interface ISAPIReceivePaymentEventLineBase : IReceivePaymentEventLineBase
    {
        /// <summary>The line's amount when it was read from the company file.</summary>
        decimal FirstLoadedLineAmount { get; }

        bool IsPropertyDirty(string propertyName);
    }
}
