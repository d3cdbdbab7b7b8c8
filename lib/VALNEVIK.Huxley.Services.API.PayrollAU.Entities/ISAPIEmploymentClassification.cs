using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of an employment classification.
    /// </summary>
    public interface ISAPIEmploymentClassification : IEmploymentClassification, ICloneable<ISAPIEmploymentClassification>
    {
    }
}
