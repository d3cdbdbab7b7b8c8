/*
 * Records one version of an electronic reporting specification, its effective date and the data
 * template it uses by ID; Clone returns a copy through CloneAs.
 */
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An electronic reporting specification of the company file.
    /// </summary>
    public class ElectronicReportingSpecification : EntityBase, ISAPIElectronicReportingSpecification
    {
        public ISAPIElectronicReportingSpecification Clone()
        {
            return CloneAs<ISAPIElectronicReportingSpecification>();
        }

        public int ElectronicReportingSpecificationDataTemplateId { get; set; }

        public string Version { get; set; }

        public DateTime EffectiveDate { get; set; }
    }
}
