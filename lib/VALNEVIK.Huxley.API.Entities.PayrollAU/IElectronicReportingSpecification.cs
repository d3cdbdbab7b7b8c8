using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// ElectronicReportingSpecification
    /// </summary>
    public interface IElectronicReportingSpecification : IAggregateRoot
    {
        int Id { get; }

        int ElectronicReportingSpecificationDataTemplateId { get; set; }

        string Version { get; set; }

        DateTime EffectiveDate { get; set; }
    }
}
