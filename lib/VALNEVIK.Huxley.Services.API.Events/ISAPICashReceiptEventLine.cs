using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a line that receives money on an account.</summary>
    public interface ISAPICashReceiptEventLine : ICashReceiptEventLine
    {
        decimal? UnitCount { get; set; }
    }
}
