using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An electronic reporting specification of the company file.
    /// </summary>
    public interface IElectronicReportingSpecification : IAggregateRoot
    {
        int Id { get; }

        int ElectronicReportingSpecificationDataTemplateId { get; set; }

        string Version { get; set; }

        DateTime EffectiveDate { get; set; }
    }
}
