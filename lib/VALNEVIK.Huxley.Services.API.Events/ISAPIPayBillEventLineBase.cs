using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// The service side of a bill payment line: whether a property changed since the line was read.
    /// </summary>
    public interface ISAPIPayBillEventLineBase : IPayBillEventLineBase
    {
        bool IsPropertyDirty(string propertyName);
    }
}
