using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of the GST return options (New Zealand).
    /// </summary>
    public interface ISAPINZGSTReturnOptions : INZGSTReturnOptions, ICloneable<ISAPINZGSTReturnOptions>
    {
    }
}
