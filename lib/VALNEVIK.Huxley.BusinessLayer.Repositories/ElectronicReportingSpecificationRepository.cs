using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// ElectronicReportingSpecification
    /// </summary>
    public class ElectronicReportingSpecificationRepository : RepositoryBase<ElectronicReportingSpecification, ISAPIElectronicReportingSpecification>, IElectronicReportingSpecificationRepository
    {
        /// <summary>
        /// The specification in force on the date: the latest one that took effect on or before it.
        /// </summary>
        public IElectronicReportingSpecification GetElectronicReportingSpecification(IUnitOfWork uow, DateTime date)
        {
            return Table(uow).Where(s => s.EffectiveDate <= date).OrderByDescending(s => s.EffectiveDate).FirstOrDefault();
        }
    }
}
