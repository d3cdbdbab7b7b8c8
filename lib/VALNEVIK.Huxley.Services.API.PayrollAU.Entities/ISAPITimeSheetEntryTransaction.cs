using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a time sheet entry transaction.
    /// </summary>
    public interface ISAPITimeSheetEntryTransaction : ITimeSheetEntryTransaction, ICloneable<ISAPITimeSheetEntryTransaction>
    {
    }
}
