/*
 * Adds a lookup that returns the reporting specification for a given date.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// ElectronicReportingSpecification
    /// </summary>
    public interface IElectronicReportingSpecificationService : IBusinessObjectService<IElectronicReportingSpecification>
    {
        IElectronicReportingSpecification GetElectronicReportingSpecification(DateTime date);
    }
}
