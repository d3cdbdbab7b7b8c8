using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of an electronic reporting specification.
    /// </summary>
    public interface ISAPIElectronicReportingSpecification : IElectronicReportingSpecification, ICloneable<ISAPIElectronicReportingSpecification>
    {
    }
}
