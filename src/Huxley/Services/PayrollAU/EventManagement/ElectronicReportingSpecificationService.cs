using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Core;

using VALNEVIK.Huxley.Services.Core;

using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace Huxley.Services.PayrollAU.EventManagement
{
    /// <summary>
    /// Methods for working with <c>ElectronicReportingSpecificationService</c> business objects.
    /// </summary>
    [RegisterProfiledType(typeof(IElectronicReportingSpecificationService))]	
	[EndpointContract(typeof(IIntElectronicReportingSpecificationService))]
    public class ElectronicReportingSpecificationService :
        BusinessObjectService<VALNEVIK.Huxley.API.Entities.PayrollAU.IElectronicReportingSpecification, ISAPIElectronicReportingSpecification>,
        ISAPIElectronicReportingSpecificationService
    {
        #region Public Fields

        /// <summary>
        /// Valid version numbers for the electronic reporting specification
        /// </summary>
        public static readonly string 
            ElectronicSpecificationVersion_V10 = "10.0",
            ElectronicSpecificationVersion_V11 = "11.0";

        /// <summary>
        /// Dates that specified versions come into being.
        /// </summary>
        public static readonly DateTime
            ElectronicSpecificationVersion_IntroDate_V10 = new DateTime(2010, 1, 1),
            ElectronicSpecificationVersion_IntroDate_V11 = new DateTime(2012, 7, 1);

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises a new instance of the <c>ElectronicReportingSpecificationService</c> class with the specified database.
        /// </summary>
        /// <param name="cf">The company file to load from.</param>
        public ElectronicReportingSpecificationService(VALNEVIK.Huxley.API.Core.ICompanyFile cf)
            : base(cf)
        {
        }
        #endregion	

        #region Private Members

        /// <summary>
        /// Casts the base Repository on each access to reach the date-based lookup.
        /// </summary>
        private VALNEVIK.Huxley.BusinessLayer.API.Repositories.IElectronicReportingSpecificationRepository ElectronicReportingSpecificationRepository
        {
        	get
        	{
        		return (VALNEVIK.Huxley.BusinessLayer.API.Repositories.IElectronicReportingSpecificationRepository)Repository;
        	}
        }
        #endregion

        #region Public Methods

		/// <summary>
		/// Gets the ElectronicReportingSpecification that applies on the date.
		/// </summary> 
        /// <param name="date">The date you wish to query.</param>
		/// <returns>The matching <c>IElectronicReportingSpecification</c> object instance of the business object.</returns>
        public VALNEVIK.Huxley.API.Entities.PayrollAU.IElectronicReportingSpecification GetElectronicReportingSpecification(DateTime date)
        {
            // Opened with true for a read-only lookup; the result is returned before the unit of
            // work is disposed.
            using (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow = this.CompanyFile.GetNewUnitOfWork(true))
            {
                return this.GetElectronicReportingSpecification(uow, date);
            }
        }

        /// <summary>
        /// Gets the ElectronicReportingSpecification that applies on the date.
        /// </summary> 
        /// <param name="uow">Unit of work to expect and control</param>
        /// <param name="date">The date you wish to query.</param>
        /// <returns>The matching <c>IElectronicReportingSpecification</c> object instance of the business object.</returns>
        private VALNEVIK.Huxley.API.Entities.PayrollAU.IElectronicReportingSpecification GetElectronicReportingSpecification(VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow, DateTime date)
        {
            // The date is passed to the repository unchanged; which specification applies to it is
            // decided there.
            return this.ElectronicReportingSpecificationRepository.GetElectronicReportingSpecification(uow, date);
        }

        /// <summary>
        /// Gets the ElectronicReportingSpecification that applies on the date.
        /// </summary> 
        /// <param name="dataSession">The current DataSession that should be utilised</param>
        /// <param name="date">The date you wish to query.</param>
        /// <returns>The matching <c>IElectronicReportingSpecification</c> object instance of the business object.</returns>
        public VALNEVIK.Huxley.API.Entities.PayrollAU.IElectronicReportingSpecification GetElectronicReportingSpecification(VALNEVIK.Huxley.API.Core.IDataSession dataSession, DateTime date)
        {
            // The session is cast to a unit of work, so it must be one for this call to succeed.
            return this.GetElectronicReportingSpecification((VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork) dataSession, date);
        }

        /// <summary>
        /// Called from the GenerateItem to insert the standard ICNs with MessageStatus Version for the purposes of the company file.
        /// </summary>
        /// <param name="specificationTemplateId">ID of the ElectronicReportingSpecification's parent ElectronicReportingSpecificationDataTemplate</param>
        public void InsertReportingSpecifications(int specificationTemplateId)
        {
            // Opened with false so the inserts can be saved; both versions are saved together by
            // the single SubmitChanges.
            using (IUnitOfWork uow = this.CompanyFile.GetNewUnitOfWork(false))
            {
                // A new entity is created for the second insert too, so the first inserted item is
                // never changed again.
                var item = GetNewItem();
                item.ElectronicReportingSpecificationDataTemplateId = specificationTemplateId;
                // Each version is paired with its own effective date constant so date lookups can
                // choose between them.
                item.Version = ElectronicSpecificationVersion_V10;
                item.EffectiveDate = ElectronicSpecificationVersion_IntroDate_V10;
                this.InsertItem(uow, item);

                item = GetNewItem();
                item.ElectronicReportingSpecificationDataTemplateId = specificationTemplateId;
                item.Version = ElectronicSpecificationVersion_V11;
                item.EffectiveDate = ElectronicSpecificationVersion_IntroDate_V11;
                this.InsertItem(uow, item);

                // Until this call neither version is saved. Calling the method twice for the same
                // template inserts both versions again.
                uow.SubmitChanges();
            }
        }

        #endregion
    }
}
