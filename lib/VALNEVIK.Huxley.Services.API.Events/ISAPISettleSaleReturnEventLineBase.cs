using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a credit settlement line.</summary>
    public interface ISAPISettleSaleReturnEventLineBase : ISettleSaleReturnEventLineBase
    {
    }
}
