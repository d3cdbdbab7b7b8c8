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
    /// Methods for working with <c>ElectronicReportingSpecificationDataTemplateService</c> business objects.
    /// </summary>
    [RegisterProfiledType(typeof(IElectronicReportingSpecificationDataTemplateService))]	
	[EndpointContract(typeof(IIntElectronicReportingSpecificationDataTemplateService))]
    public class ElectronicReportingSpecificationDataTemplateService :
        BusinessObjectService<VALNEVIK.Huxley.API.Entities.PayrollAU.IElectronicReportingSpecificationDataTemplate, ISAPIElectronicReportingSpecificationDataTemplate>,
        ISAPIElectronicReportingSpecificationDataTemplateService
    {
        #region Constructor

        /// <summary>
        /// Initialises a new instance of the <c>ElectronicReportingSpecificationDataTemplateService</c> class with the specified database.
        /// </summary>
        /// <param name="cf">The company file to load from.</param>
        public ElectronicReportingSpecificationDataTemplateService(VALNEVIK.Huxley.API.Core.ICompanyFile cf)
            : base(cf)
        {
        }
        #endregion	

        #region Private Members

        /// <summary>
        /// This casts the base Repository on each access, so it only works while the base
        /// repository implements the data-template repository interface.
        /// </summary>
        private VALNEVIK.Huxley.BusinessLayer.API.Repositories.IElectronicReportingSpecificationDataTemplateRepository ElectronicReportingSpecificationDataTemplateRepository
        {
        	get
        	{
        		return (VALNEVIK.Huxley.BusinessLayer.API.Repositories.IElectronicReportingSpecificationDataTemplateRepository)Repository;
        	}
        }
        #endregion

        #region Public Methods

		/// <summary>
		/// Gets a new ElectronicReportingSpecification PaymentSummaryCompanyDetails
		/// </summary> 
		/// <returns>The matching <c>IPaymentSummaryCompanyDetails</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.ValueObjects.IPaymentSummaryCompanyDetails GetNewCompanyDetails()
        {
            // The company details object is created blank by the repository; this service sets no
            // values on it.
            return ElectronicReportingSpecificationDataTemplateRepository.GetNewCompanyDetails();
        }
		/// <summary>
		/// Gets a new ElectronicReportingSpecification PaymentSummaryProviderDetails
		/// </summary> 
		/// <returns>The matching <c>IPaymentSummaryProviderDetails</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.ValueObjects.IPaymentSummaryProviderDetails GetNewProviderDetails()
        {
            // The provider details come back empty; callers fill them in and attach them to a
            // template.
            return ElectronicReportingSpecificationDataTemplateRepository.GetNewProviderDetails();
        }
		/// <summary>
		/// Gets a new ElectronicReportingSpecification PaymentSummaryCompanyContactDetails
		/// </summary> 
		/// <returns>The matching <c>IPaymentSummaryCompanyContactDetails</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.ValueObjects.IPaymentSummaryCompanyContactDetails GetNewCompanyContactDetails()
        {
            // The company contact details are built by the repository; nothing here saves them.
            return ElectronicReportingSpecificationDataTemplateRepository.GetNewCompanyContactDetails();
        }
		/// <summary>
		/// Gets a new ElectronicReportingSpecification PaymentSummaryProviderContactDetails
		/// </summary> 
		/// <returns>The matching <c>IPaymentSummaryProviderContactDetails</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.ValueObjects.IPaymentSummaryProviderContactDetails GetNewProviderContactDetails()
        {
            // The provider contact details are created unsaved, like the other value objects in
            // this class.
            return ElectronicReportingSpecificationDataTemplateRepository.GetNewProviderContactDetails();
        }
		/// <summary>
		/// Gets a new ElectronicReportingSpecification SuperannuationPaymentSummaryField
		/// </summary> 
        /// <param name="name">Name of the payment summary item.</param>
        /// <param name="generatedDescription">Description to be generated on the printed form.</param>
		/// <returns>The matching <c>ISuperannuationPaymentSummaryField</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.Entities.PayrollAU.ISuperannuationPaymentSummaryField GetNewSuperannuationPaymentSummaryField(string name, string generatedDescription)
        {
            // The name and generated description go to the repository unchanged; no checks for
            // empty or duplicate names are made here.
            return ElectronicReportingSpecificationDataTemplateRepository.GetNewSuperannuationPaymentSummaryField(name, generatedDescription);
        }
		/// <summary>
		/// Gets a new ElectronicReportingSpecification FringeBenefitPaymentSummaryField
		/// </summary> 
        /// <param name="name">Name of the payment summary item.</param>
        /// <param name="generatedDescription">Description to be generated on the printed form.</param>
		/// <returns>The matching <c>IFringeBenefitPaymentSummaryField</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.Entities.PayrollAU.IFringeBenefitPaymentSummaryField GetNewFringeBenefitPaymentSummaryField(string name, string generatedDescription)
        {
            // Passed through as given; this service adds no rules of its own for fringe benefit
            // fields.
            return ElectronicReportingSpecificationDataTemplateRepository.GetNewFringeBenefitPaymentSummaryField(name, generatedDescription);
        }
		/// <summary>
		/// Gets a new ElectronicReportingSpecification ExemptFringeBenefitPaymentSummaryField
		/// </summary> 
        /// <param name="name">Name of the payment summary item.</param>
        /// <param name="generatedDescription">Description to be generated on the printed form.</param>
		/// <returns>The matching <c>IExemptFringeBenefitPaymentSummaryField</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.Entities.PayrollAU.IExemptFringeBenefitPaymentSummaryField GetNewExemptFringeBenefitPaymentSummaryField(string name, string generatedDescription)
        {
            // The exempt fringe benefit field is created by the repository with both values as
            // given.
            return ElectronicReportingSpecificationDataTemplateRepository.GetNewExemptFringeBenefitPaymentSummaryField(name, generatedDescription);
        }
		/// <summary>
		/// Gets a new ElectronicReportingSpecification StandardPaymentSummaryField
		/// </summary> 
        /// <param name="name">Name of the payment summary item.</param>
        /// <param name="generatedDescription">Description to be generated on the printed form.</param>
		/// <returns>The matching <c>IStandardPaymentSummaryField</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.Entities.PayrollAU.IStandardPaymentSummaryField GetNewStandardPaymentSummaryField(string name, string generatedDescription)
        {
            // The standard field gets its name and description from the caller; payroll categories
            // are linked to it through the references below.
            return ElectronicReportingSpecificationDataTemplateRepository.GetNewStandardPaymentSummaryField(name, generatedDescription);
        }
		/// <summary>
		/// Gets a new ElectronicReportingSpecification NameablePaymentSummaryField
		/// </summary> 
        /// <param name="name">Name of the payment summary item.</param>
        /// <param name="generatedDescription">Description to be generated on the printed form.</param>
		/// <returns>The matching <c>INameablePaymentSummaryField</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.Entities.PayrollAU.INameablePaymentSummaryField GetNewNameablePaymentSummaryField(string name, string generatedDescription)
        {
            // Nameable fields take the same two arguments as the other field kinds and are built
            // the same way.
            return ElectronicReportingSpecificationDataTemplateRepository.GetNewNameablePaymentSummaryField(name, generatedDescription);
        }

		/// <summary>
		/// Gets a new ElectronicReportingSpecification StandardPaymentSummaryFieldPayrollCategoryRef entity with AU qualification.
		/// </summary> 
		/// <returns>The matching <c>IStandardPaymentSummaryFieldPayrollCategoryRef</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.ValueObjects.IStandardPaymentSummaryFieldPayrollCategoryRef GetNewStandardPaymentSummaryFieldPayrollCategoryRef()
        {
            // A fresh reference with no category set; the caller fills it before adding it to a
            // standard field.
            return ElectronicReportingSpecificationDataTemplateRepository.GetNewStandardPaymentSummaryFieldPayrollCategoryRef();
        }
		/// <summary>
		/// Gets a new ElectronicReportingSpecification SuperannuationPaymentSummaryFieldPayrollCategoryRef entity with AU qualification.
		/// </summary> 
		/// <returns>The matching <c>ISuperannuationPaymentSummaryFieldPayrollCategoryRef</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.ValueObjects.ISuperannuationPaymentSummaryFieldPayrollCategoryRef GetNewSuperannuationPaymentSummaryFieldPayrollCategoryRef()
        {
            // A fresh reference for superannuation fields, built the same way as the standard one.
            return ElectronicReportingSpecificationDataTemplateRepository.GetNewSuperannuationPaymentSummaryFieldPayrollCategoryRef();
        }
		/// <summary>
		/// Returns a new <c>ElectronicReportingSpecificationDataTemplate</c>.
		/// </summary>
		/// <returns>A new <c>ElectronicReportingSpecificationDataTemplate</c>.</returns>
		public override VALNEVIK.Huxley.API.Entities.PayrollAU.IElectronicReportingSpecificationDataTemplate GetNewItem()
		{
			// Overridden only to call the base; the template comes back with no extra defaults.
			return base.GetNewItem();
		}
        #endregion
    }
}
