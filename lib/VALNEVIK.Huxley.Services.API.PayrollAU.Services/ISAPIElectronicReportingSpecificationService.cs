/*
 * Adds two members to the electronic reporting specification contract: a date lookup that runs in
 * a caller's data session, and an insert keyed by a template id.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the ElectronicReportingSpecification service.
    /// </summary>
    public interface ISAPIElectronicReportingSpecificationService : IIntElectronicReportingSpecificationService, ISAPIBusinessObjectService<IElectronicReportingSpecification>
    {
        IElectronicReportingSpecification GetElectronicReportingSpecification(IDataSession dataSession, DateTime date);

        /// <summary>
        /// Unlike the lookup above, this takes no IDataSession, so nothing in its signature ties it
        /// to a caller's session.
        /// </summary>
        void InsertReportingSpecifications(int specificationTemplateId);
    }
}
