/*
 * Declares the contract for electronic reporting specifications: besides the IRepository members,
 * it looks up the IElectronicReportingSpecification that applies on a given date, within a unit of
 * work.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// ElectronicReportingSpecification
    /// </summary>
    public interface IElectronicReportingSpecificationRepository : IRepository<ISAPIElectronicReportingSpecification>
    {
        IElectronicReportingSpecification GetElectronicReportingSpecification(IUnitOfWork uow, DateTime date);
    }
}
